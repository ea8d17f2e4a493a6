/*
 * Technical contact component model with no members of its own beyond the alarm component base.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationServiceClient.Contracts;

    public class TechnicalContactWirelessComponentModel: AlarmComponentModelBase
    {
        public TechnicalContactWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
