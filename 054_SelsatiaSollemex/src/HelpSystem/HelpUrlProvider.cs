/*
 * Turns a help chapter into a Uri. A chapter that is already an absolute URI is returned
 * unchanged. Any other chapter is appended to a per-culture Help folder under the application's
 * directory. GetHelpPath gets that folder from GetHelpMainPath, which uses the current thread's UI
 * culture and falls back to en-GB when no folder exists for that culture.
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

        #region types

        private const string RelativeHelpPath = @"\Help\{0}\";
        private const string HelpStartPage = "index.htm";
        private const string DefaultCultureTag = "en-GB";


        #endregion

        #region fields

        private readonly string applicationFilePath;

        #endregion

        #region cnstr

        public HelpUrlProvider()
            : this(Assembly.GetExecutingAssembly().Location)
        {

        }

        public HelpUrlProvider(string applicationFilePath)
        {
            // Only the directory part of the given path is kept, so a file path is expected here.
            this.applicationFilePath = Path.GetDirectoryName(applicationFilePath);
        }


        #endregion

        #region methods

        #region public methods

        public Uri GetHelpPath(string helpChapter)
        {
            Uri helpTopic;

            if (Uri.TryCreate(helpChapter, UriKind.Absolute, out helpTopic) && helpTopic.IsAbsoluteUri)
            {
                return helpTopic;
            }

            string basePath = GetHelpMainPath();

            // A null or empty chapter opens index.htm, so for a de-DE UI culture this gives
            // ...\Help\de-DE\index.htm.
            basePath += string.IsNullOrEmpty(helpChapter)
                            ? HelpStartPage
                            : helpChapter;

            // Only the text before the first '#' and the segment after it are rejoined.
            var anchorSplit = basePath.Split('#');
            if(anchorSplit.Length > 1)
                return new Uri(anchorSplit[0] + "#" + anchorSplit[1]);

            return new Uri(basePath);
        }

        #endregion

        #region private/protected methods

        private string GetHelpMainPath()
        {
            string currentPath = applicationFilePath;
            string tag = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;

            string tagPath = currentPath + string.Format(RelativeHelpPath, tag);

            // Only the culture folder is checked for existence, and the en-GB path is returned
            // without a check.
            return Directory.Exists(tagPath)
                       ? tagPath
                       : currentPath + string.Format(RelativeHelpPath, DefaultCultureTag);
        }

        #endregion

        #endregion

    }
}
