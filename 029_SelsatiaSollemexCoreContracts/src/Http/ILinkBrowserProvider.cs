/*
 * Opens the given link through a browser provider.
 */
namespace Selsatia.Sollemex.Core.Contracts.Http
{
    using System;

    public interface ILinkBrowserProvider
    {
        void Open(Uri link);
    }
}
