/*
 * Marks a device model that carries a settable TwoTrigger flag and declares nothing else.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using ConfigurationServiceClient.Contracts;
    using ConfigurationServiceClient.Contracts.DeferredEventing;

    public interface ITwoTriggerDevice
    {
        #region Properties

        bool TwoTrigger { get; set; }

        #endregion
    }
}
