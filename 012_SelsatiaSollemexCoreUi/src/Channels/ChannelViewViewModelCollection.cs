/*
 * Holds the channel-view view models that the base collection builds from the given models through
 * the view-model creator, and adds only a fixed identifier, which the factory takes from the
 * source service-object collection.
 */
#region

using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;

#endregion


namespace Selsatia.Sollemex.Core.Ui.Channels
{
    public class ChannelViewViewModelCollection : Contracts.ViewModelCollection<IChannelView, Interfaces.IChannelViewViewModel>, IChannelViewViewModelCollection
    {
        /// <summary>
        /// Set once in the constructor and returned unchanged by Id; nothing here checks it for
        /// null.
        /// </summary>
        private readonly IIdObject id;

        #region Constructor

        public ChannelViewViewModelCollection(IEnumerable<IChannelView> models, IViewModelCreator<IChannelView, Interfaces.IChannelViewViewModel> viewModelCreator,
            IIdObject id) 
            : base(models, viewModelCreator)
        {
            this.id = id;
        }

        #endregion Constructor

        #region Id

        public IIdObject Id
        {
            get
            {
                return id;
            }
        }

        #endregion
    }
}
