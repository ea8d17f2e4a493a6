/*
 * Repeater component model that also implements IRepeaterWirelessComponentModel. Because the class
 * adds no members, the base must satisfy any members that interface declares.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts.Components;

    public class RepeaterWirelessComponentModel: AlarmComponentModelBase, IRepeaterWirelessComponentModel
    {
        public RepeaterWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
