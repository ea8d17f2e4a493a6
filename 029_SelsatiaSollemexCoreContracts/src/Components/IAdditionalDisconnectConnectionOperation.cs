namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Extra step run when a connection is disconnected, for example when a channel reference is removed.
    /// </summary>
    public interface IAdditionalDisconnectConnectionOperation : IAdditionalConnectionOperation
    {
    }
}
