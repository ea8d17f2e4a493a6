/*
 * Keyfob component model that adds nothing to the alarm component base beyond its own type.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationServiceClient.Contracts;

    public class KeyfobWirelessComponentModel: AlarmComponentModelBase
    {
        public KeyfobWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
