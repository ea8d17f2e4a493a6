/*
 * Opens a help URI in the program registered for the HTTP protocol. It reads the open command from
 * the registry and takes the quoted executable path out of it.
 */
using System;
using System.Diagnostics;

using Microsoft.Win32;

namespace Selsatia.Sollemex.HelpSystem {
    public class HelpPresenterHandler : IHelpPresenterHandler {
        public void StartHelp(Uri help) {
            // An escaped "%23" in the absolute URI is turned back into "#", so the browser
            // receives a fragment anchor.
            System.Diagnostics.Process.Start(GetBrowserFilePath(), help.AbsoluteUri.Replace("%23", "#"));
        }

        private string GetBrowserFilePath() {
            RegistryKey regKey = null;
            try {
                regKey = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command");
                if (regKey != null) {
                    // The default value is split at double quotes and the second part is taken.
                    // For example, "\"C:\Apps\browser.exe\" -- \"%1\"" splits into "",
                    // "C:\Apps\browser.exe", " -- ", "%1", "", which yields the executable path.
                    return ((string)regKey.GetValue(null)).Split(new[] { '\"' })[1];
                }
            } finally {
                if (regKey != null) {
                    regKey.Close();
                }
            }

            return null;
        }
    }
}
