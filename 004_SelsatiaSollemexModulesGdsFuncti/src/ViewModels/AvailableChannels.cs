/*
 * Builds the list of channels that a given channel can be moved to, and performs the move.
 * Channels loads lazily on first access: a functional channel service finds the parent physical
 * device of Model, fetches that device's channels of the same type, wraps each one through the
 * supplied view-model creator, and attaches a live filter to the collection's default view.
 * SelectedChannel is also lazy and resolves against that list, so reading it triggers the load.
 * ChangeChannelCommand asks the service to move Model onto the chosen channel.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using System.Windows.Data;
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
	
	public class AvailableChannels<TChannelType> : IAvailableChannels<TChannelType> where TChannelType : class, IChannelModel
	{
		
		public AvailableChannels(TChannelType model, IFunctionalChannelServiceFactory serviceFactory, Func<TChannelType, IAvailableChannelViewModel<TChannelType>> viewModelCreator)
		{
			this.Model = model;
			this.functionalChannelServiceFactory = serviceFactory;
			this.ChangeChannelCommand = new RelayCommand(new Action<object>(this.ChangeChannel), false);
			this.LoadChannels(viewModelCreator);
			this.LoadSelectedChannel();
		}

		
		public TChannelType Model { get; private set; }


		public IObservableCollection<IAvailableChannelViewModel<TChannelType>> Channels
		{
			get { return this.channels.Value; }
		}

		
		public IAvailableChannelViewModel<TChannelType> SelectedChannel
		{
			get { return this.selectedChannel.Value; }
		}


		public ICommand ChangeChannelCommand { get; private set; }

		private void LoadChannels(Func<TChannelType, IAvailableChannelViewModel<TChannelType>> viewModelCreator)
		{
			this.channels = new Lazy<IObservableCollection<IAvailableChannelViewModel<TChannelType>>>(delegate
			{
				IObservableCollection<IAvailableChannelViewModel<TChannelType>> observableCollection;
				// This service is created with no message key and no arguments, unlike the one
				// used for moving. It is disposed as soon as the collection and its filter are
				// built.
				using (IFunctionalChannelService service = this.functionalChannelServiceFactory.Create(null, new string[0]))
				{
					observableCollection = new SelsatiaObservableCollection<IAvailableChannelViewModel<TChannelType>>(service.GetChannels<TChannelType>(service.GetParentDeviceOf<IPhysicalDeviceModel>(this.Model)).Select(viewModelCreator));
					this.ApplyFilter(observableCollection);
				}
				return observableCollection;
			});
		}

		private void LoadSelectedChannel()
		{
			// Matches by reference, so the result is null when no loaded view model wraps this
			// exact Model instance.
			this.selectedChannel = new Lazy<IAvailableChannelViewModel<TChannelType>>(() => Channels.FirstOrDefault(c => c.Model == Model));
		}

		private void ChangeChannel(object obj)
		{
			IAvailableChannelViewModel<TChannelType> availableChannel = obj as IAvailableChannelViewModel<TChannelType>;
			// Ignores parameters that are not channel view models, and ignores a selection of the
			// current channel, so a move onto itself never reaches the service.
			if (availableChannel == null || availableChannel.Model.Equals(Model))
			{
				return;
			}

			using (IFunctionalChannelService service = this.functionalChannelServiceFactory.Create(PropertyNameResolver.GetPropertyName(() => Resources.Resources.GdsObjectMoved), new string[] { this.Model.EntityName, availableChannel.Model.EntityName }))
			{
				service.MoveChannel(this.Model, availableChannel.Model);
			}
		}

		private void ApplyFilter(IObservableCollection<IAvailableChannelViewModel<TChannelType>> observableCollection)
		{
			ListCollectionView listCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(observableCollection);
			// The default view shows only disabled channels plus Model's own entry. For example,
			// an enabled channel other than Model is hidden.
			listCollectionView.Filter = ((object o) => !((IChannelSimpleModel)((IAvailableChannelViewModel<TChannelType>)o).Model).Enabled || ((IAvailableChannelViewModel<TChannelType>)o).Model == this.Model);
			// Live filtering re-runs the filter for an item when it reports an Enabled change,
			// without rebuilding the collection.
			listCollectionView.LiveFilteringProperties.Add(PropertyNameResolver.GetPropertyName<IAvailableChannelViewModel<TChannelType>>((IAvailableChannelViewModel<TChannelType> cm) => cm.Enabled));
			listCollectionView.IsLiveFiltering = new bool?(true);
		}

		
		private Lazy<IObservableCollection<IAvailableChannelViewModel<TChannelType>>> channels;

		
		private Lazy<IAvailableChannelViewModel<TChannelType>> selectedChannel;

		
		private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;
	}
}
