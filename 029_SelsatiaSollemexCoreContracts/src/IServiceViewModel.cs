/*
 * Disposable view model identified by a URI string; it redeclares ToString.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IServiceViewModel : IDisposable
    {
        string Uri { get; }
        string ToString();
    }
}
