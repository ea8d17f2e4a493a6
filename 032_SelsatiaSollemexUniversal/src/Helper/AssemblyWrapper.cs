using System.Globalization;
using System.IO;
using System.Reflection;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// <see cref="IAssembly"/> over the program that was started.
    /// </summary>
    public class AssemblyWrapper : IAssembly
    {
        private readonly Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(AssemblyWrapper).Assembly;

        public System.Version Version => Universal.Version.ComponentVersions.Obvobex;

        public string AssemblyDirectory => Path.GetDirectoryName(assembly.Location);

        public string CurrentLanguageTag => CultureInfo.CurrentUICulture.Name;
    }
}
