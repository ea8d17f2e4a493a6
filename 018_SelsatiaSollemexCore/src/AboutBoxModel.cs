/*
 * Supplies the version numbers shown in an about box. The application's build version comes from
 * the injected component versions, and the Telerik control library's version is read from its DLL
 * next to the executing assembly.
 */
namespace Selsatia.Sollemex.Core
{
    using System;
    using System.IO;
    using System.Reflection;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Version;
    using Version = System.Version;

    public class AboutBoxModel : IAboutBoxModel
    {
        private readonly IComponentVersions componentVersions;

        public AboutBoxModel(IComponentVersions componentVersions)
        {
            this.componentVersions = componentVersions;
        }

        public SemVersion Version => componentVersions.Obvobex.ToBuildVersionString();

        public Version VersionTelerik
        {
            get
            {
                // The DLL path is built from the directory of the executing assembly, so the
                // control library has to be deployed in that same folder.
                var buildAssembly = Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Telerik.Windows.Controls.dll"));
                if (buildAssembly != null)
                {
                    return buildAssembly.GetName().Version;
                }

                return null;
            }
        }
    }
}
