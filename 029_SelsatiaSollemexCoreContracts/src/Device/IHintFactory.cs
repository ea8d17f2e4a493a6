/*
 * Builds a hint string for a firmware catalog entry, with an optional Obvobex minimum-version
 * check.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IHintFactory
    {
        string Create(IFirmwareUpdateCatalogViewModel viewModel, bool checkForObvobexMinVersion);
        string Create(IFirmwareUpdateCatalogViewModel viewModel);
    }
}
