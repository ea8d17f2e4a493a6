using System.Runtime.CompilerServices;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// An object whose construction finishes asynchronously: awaiting it waits for that work.
    /// </summary>
    public interface IAsyncConstructor
    {
        TaskAwaiter GetAwaiter();
    }
}
