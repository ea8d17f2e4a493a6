/*
 * Installer that InstallUtil-style tools find through RunInstaller, which registers the service to
 * run as LocalSystem and start manually.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Selsatia.Service.WindowsService
{
    [RunInstaller(true)]
    public class SelsatiaWindowsServiceInstaller : Installer
    {
        private readonly ServiceInstaller serviceInstaller;
        private readonly ServiceProcessInstaller processInstaller;

        public SelsatiaWindowsServiceInstaller()
        {
            this.processInstaller = new ServiceProcessInstaller();
            this.serviceInstaller = new ServiceInstaller();
            
            // LocalSystem gives the service full local machine rights.
            this.processInstaller.Account = ServiceAccount.LocalSystem;
            
            this.serviceInstaller.DisplayName = "Configuration.WindowsService";
            this.serviceInstaller.StartType = ServiceStartMode.Manual;
            // This name must be unique on the machine, because it is the key the service control
            // manager uses.
            this.serviceInstaller.ServiceName = "Configuration.WindowsService";
            
            // The process installer and the service installer are added as a pair, so both run
            // together during install.
            this.Installers.Add(this.processInstaller);
            this.Installers.Add(this.serviceInstaller);
        }
    }
}
