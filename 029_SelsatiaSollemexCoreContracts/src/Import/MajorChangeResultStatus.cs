/*
 * Status values for major-change handling, numbered implicitly from zero in declared order, so
 * Undefined is the default value.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    public enum MajorChangeResultStatus
    {
        Undefined,

        Failed,

        Warning,

        Success,

        UpdateRequired,
        Cancel,
        Completed,
        Error,
        NoErrors,
        Ok,
        Skipped,
        Succeeded,
        SuccessPartial,
        WarningMessageToUser
    }
}
