/*
 * Opens a link in the user's default browser by reading the Windows registry instead of passing
 * the URL to the shell. Open asks GetBrowserFilePath for an executable, then starts it with the
 * link as its argument. GetBrowserFilePath takes the per-user ProgId from the https association,
 * then from the http association, and finally falls back to the fixed HTTP class. It then reads
 * that class's open command from the classes root and cuts the executable path out of it. Each
 * registry key opened is closed in a finally block, also when a read throws.
 */
using System;
using System.Diagnostics;
using Selsatia.Sollemex.Core.Contracts.Http;
using log4net;
using Microsoft.Win32;

namespace Selsatia.Sollemex.Core.Http
{
    public class LinkBrowserProvider: ILinkBrowserProvider
    {
        private const string HttpsUserChoicePath = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\https\UserChoice";
        private const string HttpUserChoicePath = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";
        private const string BrowserIdKey = "ProgId";
        private const string FallbackBrowserKey = "HTTP";
        private const string BrowserPathKey = @"\shell\open\command";

        public void Open(Uri link)
        {
            // An escaped "%23" in the absolute URI is turned back into "#", so the browser
            // receives it as a fragment marker.
            Process.Start(GetBrowserFilePath(), link.AbsoluteUri.Replace("%23", "#"));
        }

        private string GetBrowserFilePath()
        {
            // Each lookup returns null for a missing key or an empty value. An unset https choice
            // therefore falls through to http, and an unset http choice falls through to the HTTP
            // class.
            var browserId = GetUserKeyValue(HttpsUserChoicePath) ?? GetUserKeyValue(HttpUserChoicePath) ?? FallbackBrowserKey;
            // For example, browserId "HTTP" gives the subkey path "HTTP\shell\open\command".
            return GetRootKeyValue($"{browserId}{BrowserPathKey}");
        }

        private string GetUserKeyValue(string keyPath, string key = BrowserIdKey)
        {
            RegistryKey rk = null;
            try
            {
                rk = Registry.CurrentUser.OpenSubKey(keyPath);
                var browserId = rk?.GetValue(key) as string;
                // An empty ProgId is turned into null so that the ?? chain in GetBrowserFilePath
                // moves on to the next source.
                return string.IsNullOrEmpty(browserId) ? null : browserId;
            }
            finally
            {
                rk?.Close();
            }
        }

        private string GetRootKeyValue(string keyPath, string key = null)
        {
            RegistryKey rk = null;
            try
            {
                rk = Registry.ClassesRoot.OpenSubKey(keyPath);
                // With key left null, GetValue reads the key's default (unnamed) value, which
                // holds the command line.
                var browserPath = rk?.GetValue(key) as string;
                // The open command is expected to start with a quoted executable path, and the
                // text inside the first quotes is taken. For an unquoted command the text before
                // the first space is taken.
                if (string.IsNullOrEmpty(browserPath))
                {
                    return null;
                }
                var parts = browserPath.Split('"');
                // For the command "\"C:\b\x.exe\" -- \"%1\"", Split('"') gives ["", "C:\b\x.exe",
                // " -- ", "%1", ""], and parts[1] is the executable. Without quotes there is one
                // part, so the first space-separated token is used.
                return parts.Length > 1 ? parts[1] : browserPath.Trim().Split(' ')[0];
            }
            finally
            {
                rk?.Close();
            }
        }
    }
}
