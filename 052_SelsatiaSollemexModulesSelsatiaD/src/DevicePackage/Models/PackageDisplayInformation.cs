/*
 * Holds the display texts of one device package: its name, variation, variation suffix and release
 * notes. The setters are internal, so code outside the assembly can only read them.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;

    public class PackageDisplayInformation : IPackageDisplayInformation
    {
        public string Suffix { get; internal set; }

        public string Variation { get; internal set; }

        public string Name { get; internal set; }
        
        public string ReleaseNotes { get; internal set; }
    }
}
