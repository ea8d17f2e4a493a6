using System.Diagnostics;
using Microsoft.Win32;
using System;

namespace Selsatia.Sollemex.HelpSystem
{
    /// <summary>
    /// Interface to implement a presenter handler for help. 
    /// <remarks>This interface standardizes the access to help presenters. </remarks>
    /// </summary>
    public interface IHelpPresenterHandler
    {
        void StartHelp(Uri help);
    }

    /// <summary>
    /// HelpPresenterHandler is a class for providing a standardized way for accessing help presenters.
    /// </summary>
    public class HelpPresenterHandler : IHelpPresenterHandler
    {
        public void StartHelp(Uri help)
        {
            // AbsoluteUri escapes '#' as "%23". Turning it back into '#' lets the browser read the
            // chapter anchor as a fragment.
            Process.Start(GetBrowserFilePath(), help.AbsoluteUri.Replace("%23", "#"));
        }

        private string GetBrowserFilePath()
        {
            RegistryKey key = null;

            try
            {
                // The default HTTP handler's command line is read from HKEY_CLASSES_ROOT.
                key = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command");
                // "C:\Program Files\Internet Explorer\iexplore.exe" -nohome
                if (key != null)
                {
                    // Takes the text between the first pair of quotes, which is the executable
                    // path. A command without quotes makes this index throw.
                    return ((string)key.GetValue(null)).Split('"')[1];
                }
            }
            finally
            {
                //ensure key is closed
                if (key != null)
                {
                    key.Close();
                }
            }

            // This returns null when the key is missing. Process.Start then throws, and
            // HelpProvider reports that the browser could not be started.
            return null;
        }
    }
}
