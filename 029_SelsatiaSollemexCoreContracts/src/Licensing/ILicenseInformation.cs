/*
 * A license identified by vendor, domain and feature; IsMatch compares against another license.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public interface ILicenseInformation
    {
        string Vendor { get; }

        string Domain { get; }

        string Feature { get; }

        bool IsMatch(ILicenseInformation license);
    }
}
