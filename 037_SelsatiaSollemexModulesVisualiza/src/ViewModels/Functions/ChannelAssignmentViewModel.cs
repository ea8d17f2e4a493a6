/*
 * Wraps either a channel model or a plain named row, such as a separator, as a sortable list item
 * with a display name, id and object id. The channel constructor uses the localized package
 * channel name as the first label. It then watches a default-name provider built for that channel
 * and copies that provider's name into DisplayName whenever it changes. GetModel hands the wrapped
 * channel back in whatever type the caller asks for.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public class ChannelAssignmentViewModel : ViewModelBase, IChannelAssignmentViewModel, IChannelAssignmentNonModelViewModel
    {
        private readonly IChannelModel channelModel;
        private readonly ILocalizedDefaultChannelNameProvider<IChannelModel> channelNameProvider;

        public ChannelAssignmentViewModel(IChannelModel channelModel, ILocalizationService localizationService,
            Func<IChannelModel, ILocalizedDefaultChannelNameProvider<IChannelModel>> defaultNameProviderCreator)
        {
            // A null channel leaves every property at its default, so DisplayName and Id stay
            // null.
            if (channelModel == null) return;

            this.channelModel = channelModel;

            var channelTypeModel = localizationService.GetPackageChannelModel(channelModel, false);
            DisplayName = channelTypeModel?.Name ?? channelModel.EntityName;
            // Throws InvalidCastException if the channel model is not also an IServiceObject.
            Id = ((IServiceObject) channelModel).Id;
            SortIndex = 1;
            ObjectId = channelModel.ObjectId;
            IsSeparator = false;
            channelNameProvider = defaultNameProviderCreator(this.channelModel);
            PropertyObserverFactory.CreateStatic(channelNameProvider, () => channelNameProvider.DisplayName, _ => UpdateName())
                .Register(this);
        }

        /// <summary>
        /// Builds an item with no channel model, so Id stays null, ObjectId is 0 and GetModel
        /// returns null for every type.
        /// </summary>
        public ChannelAssignmentViewModel(string name, int sortIndex, bool isSeparator)
        {
            DisplayName = name;
            SortIndex = sortIndex;
            IsSeparator = isSeparator;
        }

        public string DisplayName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public int SortIndex { get; }

        public int ObjectId { get; set; }
        public IIdObject Id { get; }
        public bool IsSeparator { get; }

        public T GetModel<T>() where T : class
        {
            // Returns null when there is no channel or the channel is not a T.
            return channelModel as T;
        }

        private void UpdateName()
        {
            DisplayName = channelNameProvider.DisplayName;
        }
    }
}
