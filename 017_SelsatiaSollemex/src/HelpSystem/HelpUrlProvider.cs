/*
 * Builds file URIs for local help pages under a Help folder next to the application. The folder is
 * chosen by the current UI culture, with en-GB as the fallback when no folder exists for that
 * culture. An empty chapter maps to the index page, and a "#anchor" suffix is kept as the URI
 * fragment.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;

using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;

namespace Selsatia.Sollemex.HelpSystem {
    public class HelpUrlProvider : IHelpUrlProvider {
        private const string RelativeHelpPath = "\\Help\\{0}\\";
        private const string HelpStartPage = "index.htm";
        private const string DefaultCultureTag = "en-GB";

        private readonly string applicationFilePath;

        public HelpUrlProvider() : this(Assembly.GetExecutingAssembly().Location) {
        }

        public HelpUrlProvider(string applicationFilePath) {
            // Only the directory of the given file path is stored, not the file path itself.
            this.applicationFilePath = Path.GetDirectoryName(applicationFilePath);
        }

        public Uri GetHelpPath(string helpChapter) {
            string helpFilePath = GetHelpMainPath();
            // For example, with directory C:\App, UI culture de-DE and an empty chapter, the path
            // is C:\App\Help\de-DE\index.htm, provided that folder exists.
            helpFilePath += string.IsNullOrEmpty(helpChapter) ? HelpStartPage : helpChapter;

            string[] pathParts = helpFilePath.Split(new[] { '#' });
            // Only the text before the first "#" and the part after it are kept. For example,
            // "page.htm#a#b" becomes "page.htm#a".
            if (pathParts.Length > 1) {
                return new Uri(pathParts[0] + "#" + pathParts[1]);
            }

            return new Uri(helpFilePath);
        }

        private string GetHelpMainPath() {
            string applicationPath = applicationFilePath;
            string cultureTag = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            string localizedHelpPath = applicationPath + string.Format(RelativeHelpPath, cultureTag);

            // Only the existence of the culture folder is checked; the en-GB folder is returned
            // without any check.
            if (Directory.Exists(localizedHelpPath)) {
                return localizedHelpPath;
            }

            return applicationPath + string.Format(RelativeHelpPath, DefaultCultureTag);
        }
    }
}
