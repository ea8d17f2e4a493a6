namespace Selsatia.Sollemex.Universal.Attributes
{
    /// <summary>
    /// An attribute that gives an enum value a text to show.
    /// </summary>
    public interface IDescriptionAttribute
    {
        string Description { get; }
    }
}
