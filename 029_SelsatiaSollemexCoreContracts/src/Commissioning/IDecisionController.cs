/*
 * Collects a user decision, prepared for a device through Initialize.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IDecisionController
    {
        void Initialize(string deviceName);
        UserDecision GetUserDecision();
    }
}
