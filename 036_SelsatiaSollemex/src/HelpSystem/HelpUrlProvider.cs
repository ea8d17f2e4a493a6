/*
 * Resolves a help chapter into a URI. An absolute URI is returned as given. Anything else is
 * treated as a file under Help\<culture tag> next to the executing assembly, and an empty chapter
 * means index.htm. The culture folder is used only if it exists on disk; otherwise the en-GB
 * folder is used without checking that it exists.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;

namespace Selsatia.Sollemex.HelpSystem
{
    /// <summary>
    /// Implements a resolver for the Help-Path
    /// </summary>
    public class HelpUrlProvider : IHelpUrlProvider
    {
        private const string HelpPath = "Help";
        private const string HelpStartPage = "index.htm";
        private const string DefaultCultureTag = "en-GB";
        private readonly string applicationFilePath;
        /// <summary>
        /// Initializes a new instance of the <see cref="HelpUrlProvider"/> class.
        /// </summary>
        public HelpUrlProvider() : this(Assembly.GetExecutingAssembly().Location)
        {
        }

        internal HelpUrlProvider(string applicationFilePath)
        {
            // Only the directory is kept; the assembly's file name is dropped from the path.
            this.applicationFilePath = Path.GetDirectoryName(applicationFilePath);
        }

        public System.Uri GetHelpPath(string helpChapter)
        {
            Uri uriHelpChapter;
            // A rooted Windows path such as C:\docs\a.htm also parses as an absolute file URI, so
            // it is returned as is.
            if (Uri.TryCreate(helpChapter, UriKind.Absolute, out uriHelpChapter) && uriHelpChapter.IsAbsoluteUri)
            {
               return uriHelpChapter;
            }

            string helpPath = GetHelpMainPath();
            // Example: chapter "setup.htm#wiring" with an existing de-DE folder gives
            // <app>\Help\de-DE\setup.htm#wiring. That string is split at '#' into the path and
            // "wiring" and joined again before the Uri is created.
            string chapter = string.IsNullOrEmpty(helpChapter) ? HelpStartPage : helpChapter;

            helpPath = Path.Combine(helpPath, chapter);

            string[] urlParts = helpPath.Split('#');
            if (urlParts.Length > 1)
            {
                return new Uri($"{urlParts[0]}#{urlParts[1]}");
            }

            return new Uri(helpPath);
        }

        private string GetHelpMainPath()
        {
            string applicationPath = this.applicationFilePath;
            string localeCultureName;
            try
            {
                localeCultureName = CultureInfoHelper.UiCultureInfo.IetfLanguageTag;
            }
            catch (Exception)
            {
                // Falls back to the thread's UI culture when the helper throws.
                localeCultureName = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            }

            string pathCombine = Path.Combine(applicationPath, HelpPath, localeCultureName); 

            if (Directory.Exists(pathCombine))
            {
                return pathCombine;
            }

            return Path.Combine(applicationPath, HelpPath, DefaultCultureTag);
        }
    }
}
