/*
 * Outcome levels for commissioning results. Members carry no explicit values, so they number from
 * zero in declaration order, which makes Inconclusive the default value.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public enum ResultLevel
    {
        Inconclusive,
        Error,
        Warning,
        Success,
        Canceled,
        NotSet,
        ConnectionLost,
        INFO,
        Error_NoRetry,
        Fatal,
        Suspended,
        Planned,
        NoResult,
        Done,
        ConditionalSuccess,
        ErrorCanNotBeRepaired,
        ErrorCanNotBeRepairedAutomatically
    }
}
