/*
 * Collection of channel-view view models that the ViewModelCollection base builds from
 * channel-view models through the given creator. The collection is tagged with an IIdObject
 * exposed read-only as Id.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Channels.ViewModels
{
    public class ChannelViewViewModelCollection : ViewModelCollection<IChannelView, IChannelViewViewModel>,
        IChannelViewViewModelCollection
    {
        /// <summary>
        /// Set once in the constructor and never replaced.
        /// </summary>
        private readonly IIdObject id;

        public ChannelViewViewModelCollection(IEnumerable<IChannelView> models, IViewModelCreator<IChannelView, IChannelViewViewModel> viewModelCreator, IIdObject id) : base(models, viewModelCreator)
        {
            this.id = id;
        }

        public IIdObject Id { get { return id; } }
    }
}
