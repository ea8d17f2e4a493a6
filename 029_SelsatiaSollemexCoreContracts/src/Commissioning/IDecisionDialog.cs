/*
 * Shows a dialog for a device name and returns the user's decision.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IDecisionDialog
    {
        UserDecision Show(string deviceName);
    }
}
