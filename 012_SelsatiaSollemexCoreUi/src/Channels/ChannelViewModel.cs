/*
 * Wraps one channel model for the UI: the constructor only stores the model, Name is a plain
 * settable string, and DisplayName reads through to Name, so both always return the same text.
 */
#region

using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

#endregion

namespace Selsatia.Sollemex.Core.Ui.Channels
{
    public class ChannelViewModel : IChannelViewModel
    {
        #region Constructor

        public ChannelViewModel(IChannelModel channelModel)
        {
            Model = channelModel;
        }

        #endregion Constructor

        #region Properties

        public IIdObject Id { get; private set; }

        public IChannelModel Model { get; private set; }

        /// <summary>
        /// Uses an as-cast, so asking for a type the model does not implement returns null instead
        /// of throwing; a null Model also gives null.
        /// </summary>
        public T GetModel<T>() where T : class => Model as T;

        #endregion

        #region IChannelViewModel Members

        public string Name { get; set; }

        public string DisplayName => Name;

        public string ChannelTypeUrn { get; private set; }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Declared for the interface but never raised here, so bindings to Name see no
        /// change notifications.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
