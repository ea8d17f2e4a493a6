using System.IO;
using Selsatia.Sollemex.Core.Contracts.Images;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core
{
    /// <summary>
    /// Builds localized file paths as assembly directory, language tag, folder segments and file
    /// name. The current language is tried first and en-GB second.
    /// </summary>
    internal class LocalizedResourcePathProvider : ILocalizedResourcePathProvider
    {
        private readonly IFileService fileService;
        /// <summary>
        /// Static, so each new instance replaces the segments for all instances, and the most
        /// recent constructor call wins.
        /// </summary>
        private static System.Lazy<string> basePath;

        private static string DefaultLocale => "en-GB";

        private static string FolderPath => basePath.Value;

        private string RunningObvobexPath { get; }

        private string CurrentLanguageTag { get; set; }

        public LocalizedResourcePathProvider(IAssembly assembly, IFileService fileService, params string[] segments)
        {
            this.fileService = fileService;
            RunningObvobexPath = assembly.AssemblyDirectory;
            CurrentLanguageTag = assembly.CurrentLanguageTag;
            basePath = new System.Lazy<string>(() => Path.Combine(segments));
        }

        public string Get(string fileName)
        {
            var path = CreatePath(fileName);

            if (!fileService.FileExists(path))
            {
                var defaultPath = CreatePath(fileName, DefaultLocale);
                // Returns an empty string, not null, when neither the current-language file nor
                // the en-GB file exists.
                return !fileService.FileExists(defaultPath) ? string.Empty : defaultPath;
            }

            return path;
        }

        private string CreatePath(string fileName, string defaultLanguageTag = null)
        {
            return Path.Combine(RunningObvobexPath, defaultLanguageTag ?? CurrentLanguageTag, FolderPath, fileName);
        }
    }
}
