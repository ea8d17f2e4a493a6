/*
 * Carries one settable history text for the extended history feature.
 */
namespace Selsatia.Sollemex.Core.Contracts.ChangeLog
{
    public interface IExtendedHistoryViewModel
    {
        string History { get; set; }
    }
}
