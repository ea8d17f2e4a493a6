/*
 * Holds the slot host, slot and chosen slot channel behind a channelview selection, and derives
 * the channelviews that can connect to it. Assigning SlotChannelModel drives everything. A
 * non-null value opens a repository and asks the slot connection service for candidate consumers
 * and a hide predicate. It then finds the device channel tied to the slot channel, along with that
 * channel's associated channelviews. From these it builds a filtered collection that is rebuilt
 * whenever either source collection changes. A null value tears this down. SetContext must run
 * first, because the lookups read SlotHost.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
	public class ChannelviewSelectionContext : NotifyBindableBase, IChannelviewSelectionContext
	{
		private readonly ISlotConnectionService slotConnectionService;
		private readonly IRepositoryFactory repositoryFactory;
		private readonly IFeatureDefinitionsService featureDefinitionsService;


		private IObservableCollection<ISlotConnectableChannel> unfilteredChannelviews;
		private IObservableCollection<IChannelviewModel> connectedConsumer;
		/// <summary>
		/// Filter predicate from the connection service: true hides the channel; after a null reset
		/// it hides every channel.
		/// </summary>
		private Predicate<ISlotConnectableChannel> ignore;


		public ChannelviewSelectionContext(
			ISlotConnectionService slotConnectionService,
			IRepositoryFactory repositoryFactory,
			IFeatureDefinitionsService featureDefinitionsService)
		{
			this.slotConnectionService = slotConnectionService;
			this.repositoryFactory = repositoryFactory;
			this.featureDefinitionsService = featureDefinitionsService;
		}

		public ISlotHostModel SlotHost
		{
			get { return Get<ISlotHostModel>(); }
			private set { Set(value); }
		}

		public ISlotModelBase SlotModel
		{
			get { return Get<ISlotModelBase>(); }
			private set { Set(value); }
		}

		public ISlotChannelModel SlotChannelModel
		{
			get { return Get<ISlotChannelModel>(); }
			set
			{
				Set(value);
				// Runs after Set so that the lookups below, which read the SlotChannelModel
				// property rather than the argument, see the new value.
				UpdateSlotChannelModel(value);
			}
		}

		public IObservableCollection<ISlotConnectableChannel> ConnectableChannelviews
		{
			get { return Get<IObservableCollection<ISlotConnectableChannel>>(); }
			private set { Set(value); }
		}

		public bool AutoClosePopup
		{
			get { return Get<bool>(); }
			set { Set(value); }
		}

		public string FilterText
		{
			get { return Get<string>(); }
			set { Set(value); }
		}


		public void SetContext<TSlotHost>(TSlotHost slotHost, ISlotModelBase slotModel)
			where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
		{
			SlotHost = slotHost;
			SlotModel = slotModel;
			// Assigning null through the setter also clears observers and the cached collections
			// from any previous slot channel.
			SlotChannelModel = null;
			ConnectableChannelviews = null;
		}

		public override void Dispose()
		{
			base.Dispose();

			ConnectableChannelviews = null;
		}

		private void UpdateSlotChannelModel(ISlotChannelModel slotChannelModel)
		{
			if (slotChannelModel == null)
			{
				WeakEventListenerCollection.Clear();
				ConnectableChannelviews = null;
				unfilteredChannelviews = null;
				connectedConsumer = null;
				// An always-true predicate means any later rebuild would show nothing.
				ignore = sscc => true;

				return;
			}

			using (IRepository repository = repositoryFactory.CreateRepository())
			{
				unfilteredChannelviews = slotConnectionService
					.GetConnectableConsumer(SlotHost, SlotChannelModel.Id, out ignore, repository);

				IObservableCollection<IChannelModel> deviceChannels = repository
					.GetChildCollection<IChannelModel>(SlotHost, QualifiedNames.ContainsChannel);

				// The physical device is passed as a delegate, so the parent lookup runs only if
				// matching by SlotId fails.
				IChannelModel relatedChannel = GetRelatedChannel(() => repository.GetParent<IPhysicalDeviceModel>(SlotHost), deviceChannels);

				connectedConsumer = repository
					.GetAssociatedEntities<IChannelviewModel>(relatedChannel, QualifiedNames.Associations.ContainsChannel);

				UpdateConnectableChannelviews();
			}
		}

		private void UpdateConnectableChannelviews()
		{
			// Drops the listeners registered by the previous rebuild before new observers are
			// registered below.
			WeakEventListenerCollection.Clear();
			
			// Shows only the channels the predicate does not hide.
			ConnectableChannelviews = new SelsatiaPropertyFilteredObservableCollection<ISlotConnectableChannel>(ssc => !ignore(ssc), unfilteredChannelviews);

			// Any change in either source collection rebuilds the whole filtered view, which
			// re-applies the predicate to the current contents.
			new CollectionObserverFactory()
				.Observe(unfilteredChannelviews)
				.OnChangeDo(_ => UpdateConnectableChannelviews())
				.Register(this);

			new CollectionObserverFactory()
				.Observe(connectedConsumer)
				.OnChangeDo(_ => UpdateConnectableChannelviews())
				.Register(this);
		}

		/// <summary>
		/// Returns null when the device has no channels. Otherwise it returns the channel whose
		/// SlotId equals the slot channel's Id. Failing that, it finds a feature channel with that
		/// Id provided by the device, named N for example, and returns the device channel whose
		/// LogicalName is N. It returns null if none match.
		/// </summary>
		private IChannelModel GetRelatedChannel(Func<IPhysicalDeviceModel> getPhysicalDevice, IObservableCollection<IChannelModel> componentChannels)
		{
			if (componentChannels.Any())
			{
				IChannelModel channelViaSlotId = componentChannels.FirstOrDefault(ch => SlotChannelModel.Id.Equals(ch.SlotId));

				if (channelViaSlotId != null)
				{
					return channelViaSlotId;
				}

				IPhysicalDeviceModel deviceModel = getPhysicalDevice();
				IPackageFeaturedChannel packageChannel;
				if (deviceModel != null && featureDefinitionsService.TryGetProvidedFeatureChannel(cm => cm.Id.Equals(SlotChannelModel.Id), deviceModel, out packageChannel))
				{
					return componentChannels.FirstOrDefault(channel => channel.LogicalName.Equals(packageChannel.Name));
				}
			}

			return null;
		}
	}
}
