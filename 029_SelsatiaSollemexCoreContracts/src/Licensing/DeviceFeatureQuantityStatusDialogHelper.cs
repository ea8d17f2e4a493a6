/*
 * Decides whether a status change needs a dialog. It groups statuses into ok (Ok), warning
 * (AlmostReached or Reached) and error (Exceeded), and reports only moves into a worse group.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public static class DeviceFeatureQuantityStatusDialogHelper
    {
        public static bool IsShowDialogNeeded(DeviceFeatureQuantityStatus statusBefore, DeviceFeatureQuantityStatus statusAfter)
        {
            // True only for Ok to warning, Ok to Exceeded, or warning to Exceeded. For example,
            // AlmostReached to Reached stays inside the warning group and returns false. So does
            // any improvement, an unchanged status, or a status outside the three groups.
            return ChangedFromOkToWarning(statusBefore, statusAfter) ||
                ChangedFromOkToError(statusBefore, statusAfter) ||
                ChangedFromWarningToError(statusBefore, statusAfter);
        }

        private static bool ChangedFromOkToWarning(DeviceFeatureQuantityStatus statusBefore, DeviceFeatureQuantityStatus statusAfter)
        {
            return IsOk(statusBefore) && IsWarning(statusAfter);
        }

        private static bool ChangedFromOkToError(DeviceFeatureQuantityStatus statusBefore, DeviceFeatureQuantityStatus statusAfter)
        {
            return IsOk(statusBefore) && IsError(statusAfter);
        }

        private static bool ChangedFromWarningToError(DeviceFeatureQuantityStatus statusBefore, DeviceFeatureQuantityStatus statusAfter)
        {
            return IsWarning(statusBefore) && IsError(statusAfter);
        }

        private static bool IsOk(DeviceFeatureQuantityStatus status) => status == DeviceFeatureQuantityStatus.Ok;

        private static bool IsWarning(DeviceFeatureQuantityStatus status) =>
            status == DeviceFeatureQuantityStatus.AlmostReached || status == DeviceFeatureQuantityStatus.Reached;

        private static bool IsError(DeviceFeatureQuantityStatus status) => status == DeviceFeatureQuantityStatus.Exceeded;
    }
}
