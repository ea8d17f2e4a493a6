namespace Selsatia.Sollemex.ConfigurationService.Contracts.SlotDefinition
{
    /// <summary>
    /// Item of a slot item list.
    /// </summary>
    public class SlotItemModel
    {
    }

    /// <summary>
    /// Item of a property item list.
    /// </summary>
    public class PropertyItemModel
    {
    }

    /// <summary>
    /// Item of an enum value item list.
    /// </summary>
    public class EnumValueItemModel
    {
    }
}
