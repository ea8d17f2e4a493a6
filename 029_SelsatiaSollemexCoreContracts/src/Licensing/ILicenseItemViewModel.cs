/*
 * Display row for one license: its device, grouping info, name, extra info, author, validity,
 * status, highlight flag and validity tooltip.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface ILicenseItemViewModel
    {
        IPhysicalDeviceModel DeviceModel { get; }

        IGroupingNameWithCommand GroupingInfo { get; }

        string Name { get; }

        string FurtherInfo { get; }

        string Author { get; }

        string Validity { get; }

        string Status { get; }

        bool IsStatusHighlighted { get; }

        string ValidityToolTip { get; }
    }
}
