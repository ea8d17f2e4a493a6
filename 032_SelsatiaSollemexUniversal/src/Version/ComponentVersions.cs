using System.Diagnostics;
using System.Reflection;

namespace Selsatia.Sollemex.Universal.Version
{
    /// <summary>
    /// Versions of the running program and of the project data model it writes. The data model
    /// version is the one the last MajorChangeHandler migrates to.
    /// </summary>
    public static class ComponentVersions
    {
        /// <summary>
        /// The file version of the program that was started, else of this library.
        /// </summary>
        public static System.Version Obvobex { get; } = ReadFileVersion(Assembly.GetEntryAssembly() ?? typeof(ComponentVersions).Assembly);

        public static System.Version DataModel { get; } = new System.Version(38, 0, 0);

        private static System.Version ReadFileVersion(Assembly assembly)
        {
            var fileVersion = string.IsNullOrEmpty(assembly.Location) ? null : FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
            return System.Version.TryParse(fileVersion, out var version) ? version : assembly.GetName().Version;
        }
    }
}
