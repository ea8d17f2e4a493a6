namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Follows the currently opened project once it has been resolved at start.
    /// </summary>
    public interface ICurrentProjectObserver
    {
    }
}
