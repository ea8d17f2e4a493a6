namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// A building, room or other location template of the building library.
    /// </summary>
    public interface ILocationBase
    {
    }
}
