/*
 * Prism module that registers the SDA control view in "SecureDeviceAccessRegion" and hooks an
 * assembly resolver into the current app domain. On a failed load, the resolver looks for a DLL
 * named after the assembly's simple name. It searches an x64 or x86 folder next to the executing
 * assembly, chosen by process bitness, and returns null when no such file exists.
 */
using System;
using System.IO;
using System.Reflection;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.View;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Modularity;


namespace Selsatia.Sollemex.Modules.SecureDeviceAccess
{
    public class SecureDeviceAccessModule : IModule
    {
        private readonly IRegionManagerWrapper regionManager;

        public SecureDeviceAccessModule(IRegionManagerWrapper regionManager)
        {
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            regionManager.RegisterViewWithRegion("SecureDeviceAccessRegion", typeof(SecureDeviceAccessControlView));

            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;
        }

        private Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var fullPath = Path.Combine(GetArchitectureSpecificPath(), args.Name.Split(',')[0] + ".dll");
            if (File.Exists(fullPath))
            {
                return Assembly.LoadFrom(fullPath);
            }

            return null;
        }

        private string GetArchitectureSpecificPath()
        {
            var currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(currentDir, Environment.Is64BitProcess ? "x64" : "x86");
        }
    }
}
