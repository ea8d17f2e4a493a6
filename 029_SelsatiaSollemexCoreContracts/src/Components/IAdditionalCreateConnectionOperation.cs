namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Extra step run when a connection is created.
    /// </summary>
    public interface IAdditionalCreateConnectionOperation : IAdditionalConnectionOperation
    {
    }
}
