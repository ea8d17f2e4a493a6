/*
 * Maps a URI to its breadcrumb name.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System;
namespace Selsatia.Sollemex.Core.Interfaces.Navigation
{
    public interface IBreadCrumbNameManager
    {
        IBreadCrumbName GetName(Uri uri);
    }
}
