/*
 * Builds the folder for device packages as a subfolder of the application's project-assistant path
 * and creates it on construction if it is missing; the parameterless constructor uses the name
 * DevicePackages.
 */
using System.IO;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
using Selsatia.Sollemex.Universal;
// ReSharper disable All

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog
{
    public class DevicePackagePathProvider : IDevicePackagePathProvider
    {
        public DevicePackagePathProvider(string zipFolderName)

        {
            Initialize(Path.Combine(ApplicationPaths.SelsatiaProjectAssistant, zipFolderName));
        }

        public DevicePackagePathProvider() : this("DevicePackages")
        {
        }

        public string DevicePackagePath { get; set; }

        private void Initialize(string devicePackagePath)
        {
            DevicePackagePath = devicePackagePath;
            // A null or empty path is stored as an empty string, and no directory is created for
            // it.
            if (!string.IsNullOrEmpty(devicePackagePath))
            {
                if (!Directory.Exists(DevicePackagePath)) Directory.CreateDirectory(DevicePackagePath);
            }
            else
            {
                DevicePackagePath = string.Empty;
            }
        }
    }
}
