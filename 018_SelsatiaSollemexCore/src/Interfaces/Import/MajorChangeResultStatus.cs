/*
 * Outcome states of a major change; Undefined is first and so is the default value.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public enum MajorChangeResultStatus
    {
        Undefined,

        Failed,

        Warning,

        Success,

        UpdateRequired
    }
}
