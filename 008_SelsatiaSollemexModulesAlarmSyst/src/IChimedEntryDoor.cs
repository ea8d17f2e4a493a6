namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    /// <summary>
    /// Marks an entry door that can chime.
    /// </summary>
    public interface IChimedEntryDoor : IChimed, IEntryDoor
    {
    }
}
