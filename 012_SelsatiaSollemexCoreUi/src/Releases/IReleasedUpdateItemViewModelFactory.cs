/*
 * Creates update item view models either from a downloadable package or from a release model, with
 * the overload chosen by argument type at compile time.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Releases;

namespace Selsatia.Sollemex.Core.Ui.Releases
{
    public interface IReleasedUpdateItemViewModelFactory
    {
        IReleasedUpdateItemViewModel Create(IDownloadablePackage downloadablePackage);

        IReleasedUpdateItemViewModel Create(IObvobexReleaseModel obvobexReleaseModel);
    }
}
