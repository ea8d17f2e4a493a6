/*
 * Contract that reports whether a device catalog package view model counts as a duplicate.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models
{
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IDuplicateDeviceCatalogSerivce
    {
        bool IsDuplicate(IDeviceCatalogItemViewModel package);
    }
}
