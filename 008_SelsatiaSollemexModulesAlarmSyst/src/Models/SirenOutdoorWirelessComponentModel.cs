/*
 * Outdoor siren component model whose only additions are class-level slot declarations. The
 * constructor just forwards the identity object to the alarm component base.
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

    /// <summary>
    /// Declares two complex input slots, SirenAlert and SirenPreAlert, both taken from the
    /// SlotItemsComplexInput list. The indoor siren model declares the same pair.
    /// </summary>
    [HasSlotInformation(NamePrefix = "SirenAlert", CorrespondingAllowedTypes = SlotType.Complex, ItemList = "SlotItemsComplexInput", RelationReference = "HostModelSlots", RelationSync = true)]
    [HasSlotInformation(NamePrefix = "SirenPreAlert", CorrespondingAllowedTypes = SlotType.Complex, ItemList = "SlotItemsComplexInput", RelationReference = "HostModelSlots", RelationSync = true)]
    [NavigationProperty(TargetType = typeof(SlotItemModel), ListItemReference = "SlotItemsComplexInput")]
    public class SirenOutdoorWirelessComponentModel: AlarmComponentModelBase
    {
        public SirenOutdoorWirelessComponentModel(IIdObject idObject) : base(idObject)
        {
        }
    }
}
