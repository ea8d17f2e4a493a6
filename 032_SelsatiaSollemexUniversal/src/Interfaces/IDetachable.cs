namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// An object that stops listening to its sources when detached.
    /// </summary>
    public interface IDetachable
    {
        void Detach();
    }
}
