/*
 * Outcomes of adding licenses, from failure to partial or full success.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public enum LicenseAddResultEnum
    {
        Failed,

        Partial,

        Success,

        NotAvailable,

        ValidationFailed,

        Cancelled
    }
}
