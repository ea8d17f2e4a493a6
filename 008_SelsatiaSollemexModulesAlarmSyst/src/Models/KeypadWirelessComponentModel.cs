/*
 * Keypad component model that declares only a constructor. The constructor passes the identity
 * object to the alarm component base, which sets the enabled, visible and empty-foreign-URN
 * defaults.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationService.Contracts.SlotDefinition;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;
    using Core.Contracts.Channel;
    using Core.Contracts.Parameter;
    using Core.Contracts.SlotDefinition;
    using Core.Contracts.SlotDefinitions;

    public class KeypadWirelessComponentModel: AlarmComponentModelBase
    {
        public KeypadWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
