using System.Collections.Specialized;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// A collection of IUserViewModel.
    /// </summary>
    public interface IUserViewModelCollection : IDynamicViewModelCollection<IUserViewModel>, INotifyCollectionChanged
    {
        /// <summary>
        /// Returns a RelayCommand to show the user create view.
        /// </summary>
        ICommand CreateUserCommand { get; }
    }
}
