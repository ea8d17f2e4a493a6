using System.Collections.Generic;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// A sidebar to view and edit parameters and slot definitions of a single <see cref="IChannelRefModel"/>
    /// </summary>
    public interface IChannelRefSidebarViewModel : IGenericSidebarViewModel<IChannelRefModel>
    {
        /// <summary>
        /// Parameters of the reference shown for editing.
        /// </summary>
        IEnumerable<IParameterViewModel> ParameterViewModels { get; }

        IObservableCollection<IChannelViewModel> Channels { get; }
        /// <summary>
        /// Changes which channel the reference points to.
        /// </summary>
        ICommand ChangeChannelCommand { get; }
        /// <summary>
        /// The channel picked from Channels.
        /// </summary>
        IChannelViewModel SelectedChannel { get; set; }
    }
}
