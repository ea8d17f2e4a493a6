/*
 * Display data for a package: name, suffix, variation and release notes.
 */
namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface IPackageDisplayInformation
    {
        string Suffix { get; }
        string Variation { get; }
        string Name { get; }

        string ReleaseNotes { get; }
    }
}
