/*
 * Creates a typed representation view model from a scene data point view model.
 */
using Selsatia.Sollemex.Core.Contracts.Functions;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDataPointValueViewModelFactory
    {
        ITypedRepresentationViewModel Create(ISceneDataPointViewModel viewModel);
    }
}
