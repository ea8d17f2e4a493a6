using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// A collection of IGroupViewModel.
    /// </summary>
    public interface IGroupViewModelCollection : IDynamicViewModelCollection<IGroupViewModel>
    {
    }
}
