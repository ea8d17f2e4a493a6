namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    /// <summary>
    /// Announces the selection of tiles so that the other members of their group are selected too.
    /// </summary>
    public interface IAttachIsSelectedEmitter
    {
    }
}
