/*
 * Builds the file address of a help page below the application folder, choosing the help subfolder
 * for the current UI culture and falling back to en-GB when that folder does not exist.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;

namespace Selsatia.Sollemex.HelpSystem
{
    public class HelpUrlProvider : IHelpUrlProvider
    {        
        private const string RelativeHelpPath = @"\Help\{0}\";
        private const string HelpStartPage = "index.htm";

        private const string DefaultCultureTag = "en-GB";
                
        private readonly string applicationFilePath;

        /// <summary>
        /// Uses the folder of the executing assembly as the base.
        /// </summary>
        public HelpUrlProvider() : this(Assembly.GetExecutingAssembly().Location)
        {
            
        }

        public HelpUrlProvider(string applicationFilePath)
        {
            this.applicationFilePath = Path.GetDirectoryName(applicationFilePath);
        }

        public Uri GetHelpPath(string helpChapter)
        {
            var helpMainPath = GetHelpMainPath();
            // An empty or null chapter opens the start page.
            helpMainPath += string.IsNullOrEmpty(helpChapter) ? HelpStartPage : helpChapter;
            // Only the text before the first '#' and the part after it are kept, so a.htm#b#c
            // becomes a.htm#b.
            var data = helpMainPath.Split('#');
            if (data.Length > 1)
            {
                return new Uri(data[0] + "#" + data[1]);
            }
            return new Uri(helpMainPath);
        }

        private string GetHelpMainPath()
        {
            var helpAssemblyPath = applicationFilePath;
            var cultureIetfLanguageTag = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            var helpPath = helpAssemblyPath + string.Format(RelativeHelpPath, cultureIetfLanguageTag);
            
            // For UI culture de-DE and base C:\App this checks C:\App\Help\de-DE\; the en-GB
            // fallback is returned without a check.
            if (Directory.Exists(helpPath))
                return helpPath;

            return helpAssemblyPath + string.Format(RelativeHelpPath, DefaultCultureTag);
        }
    }
}
