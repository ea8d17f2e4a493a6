namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// A building, building part or other location template of the building library, named after its sub type.
    /// </summary>
    public interface ILocation : ILocationBase
    {
        TypedElementSubTypeEnum SubType { get; }
    }
}
