using System;
using System.IO;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// The program's shared data folders under the common application data folder.
    /// </summary>
    public static class ApplicationPaths
    {
        /// <summary>
        /// The program's own folder, which holds the others.
        /// </summary>
        public static string SelsatiaProjectAssistant => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Selsatia", "Selsatia Project Assistant");

        /// <summary>
        /// Information shared between program runs, such as the release list.
        /// </summary>
        public static string CommonInformations => Path.Combine(SelsatiaProjectAssistant, "CommonInformations");

        public static string Images => Path.Combine(SelsatiaProjectAssistant, "Images");

        public static string Plugins => Path.Combine(SelsatiaProjectAssistant, "Plugins");

        /// <summary>
        /// Creates the folders that are missing.
        /// </summary>
        public static void EnsureObvobexFolders()
        {
            foreach (var folder in new[] { SelsatiaProjectAssistant, CommonInformations, Images, Plugins })
            {
                Directory.CreateDirectory(folder);
            }
        }
    }
}
