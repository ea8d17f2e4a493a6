/*
 * Reports two version numbers for an about box. One is the version of the assembly holding this
 * model, the other that of the Telerik controls assembly.
 */
using System;
using System.Reflection;
using System.IO;

namespace Selsatia.Sollemex.Models
{
    public class AboutBoxModel
    {
        public Version Version
        {
            get
            {
                return typeof(AboutBoxModel).Assembly.GetName().Version;
            }
        }
        public Version VersionTelerik
        {
            get
            {
                // The DLL path is built from the folder of the executing assembly, so the Telerik
                // file must sit next to it.
                Assembly telrikAssembly = Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Telerik.Windows.Controls.dll"));
                if(telrikAssembly != null)
                {
                    return telrikAssembly.GetName().Version;
                }
                return null;
            }
        }
    }
}
