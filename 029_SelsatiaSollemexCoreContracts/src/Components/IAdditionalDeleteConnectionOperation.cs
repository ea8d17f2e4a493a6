namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Extra step run when a connection is deleted.
    /// </summary>
    public interface IAdditionalDeleteConnectionOperation : IAdditionalConnectionOperation
    {
    }
}
