/*
 * Names the commissioning progress groups, valued 0 to 3 in declared order.
 */
namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    public enum CommissioningProgressGroupEnum
    {
        Initializing,

        FirmwareUpdate,

        Upload,

        Merge
    }
}
