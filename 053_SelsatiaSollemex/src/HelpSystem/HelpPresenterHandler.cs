/*
 * Opens a help address in the browser registered for http links in the Windows registry.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace Selsatia.Sollemex.HelpSystem
{
    public class HelpPresenterHandler : IHelpPresenterHandler
    {
        public void StartHelp(Uri help)
        {
            // AbsoluteUri escapes '#' as %23; turning it back keeps the page anchor working.
            Process.Start(GetBrowserFilePath(), help.AbsoluteUri.Replace("%23", "#"));
        }

        private string GetBrowserFilePath()
        {
            RegistryKey browserKey = null;
            try
            {
                browserKey = Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command");

                if (browserKey != null)
                    return ((string)browserKey.GetValue(null)).Split('"')[1];
            }
            finally
            {
                if (browserKey != null)
                    browserKey.Close();
            }
            return null;
        }
    }
}
