using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Components;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Xunit;

namespace Selsatia.Sollemex.Core.Tests
{
	/// <summary>
	/// Core's observers of the project's devices, with the device list handed in.
	/// </summary>
	public class DeviceObserverTests
	{
		/// <summary>
		/// A cleared device list leaves no sub-device behind, so an application type they used may be changed again.
		/// </summary>
		[Fact]
		public void ApplicationObserver_ClearedDeviceList_ForgetsTheApplicationsOfTheRemovedDevices()
		{
			var subDevice = DeviceDownloadAndProjectIntegrityTests.Fake<ISubDeviceModel>.Create((name, args) => name == "get_ApplicationTypes" ? new[] { ApplicationType.Heating } : null);
			var devices = new Devices { DeviceDownloadAndProjectIntegrityTests.Fake<IPhysicalDeviceModel>.Create() };
			var provider = DeviceDownloadAndProjectIntegrityTests.Fake<IDevicesCollectionProvider>.Create((name, args) => name == "GetAllPhysicalDevices" ? devices : name == "GetSubDevices" ? new[] { subDevice } : null);
			var observer = new ObvobexApplicationObserver(provider, new DirectObserverFactory()) { ApplicationTypes = new[] { ApplicationType.Heating } };

			Assert.False(observer.IsChangeAble);
			devices.Clear();
			Assert.True(observer.IsChangeAble);
		}

		/// <summary>
		/// The used channel references' gathering of the device tree is taken while its repository is open, so the observers
		/// that the constructor then registers on it (through WPF's CollectionChangedEventManager, which Mono leaves
		/// unimplemented) do not ask the closed repository again.
		/// </summary>
		[Fact]
		public void UsedChannelRefs_GatheringOfTheDeviceTree_NeedsNoRepositoryOnceClosed()
		{
			var disposed = false;
			var repository = DeviceDownloadAndProjectIntegrityTests.Fake<IRepository>.Create((name, args) =>
			{
				if (disposed)
				{
					throw new ObjectDisposedException(nameof(IRepository));
				}

				disposed = name == "Dispose";
				return null;
			});
			var devices = new Devices { DeviceDownloadAndProjectIntegrityTests.Fake<IPhysicalDeviceModel>.Create() };
			var provider = DeviceDownloadAndProjectIntegrityTests.Fake<IDevicesCollectionProvider>.Create((name, args) => name == "GetAllPhysicalDevices" ? devices : name == "GetSubDevices" ? new[] { DeviceDownloadAndProjectIntegrityTests.Fake<ISubDeviceModel>.Create() } : null);
			var gatheringType = typeof(UsedChannelRefCollection).GetNestedType("ChannelRefRelatedObjetCollection", BindingFlags.NonPublic);

			object gathering;
			using (repository)
			{
				gathering = Activator.CreateInstance(gatheringType, provider, repository);
			}

			var deviceComponents = (IEnumerable<IObservableCollection<IComponentModel>>)gatheringType.GetProperty("DeviceComponents").GetValue(gathering);
			Assert.Empty(Assert.Single(deviceComponents));
		}

		/// <summary>
		/// A used channel reference that the repository knows no channel association for is left out of the connection
		/// channels. The constructor builds them first; its observer then goes through WPF's CollectionChangedEventManager,
		/// which Mono leaves unimplemented, so the build is run alone.
		/// </summary>
		[Fact]
		public void ConnectionChannels_UsedReferenceWithoutChannelAssociation_IsLeftOut()
		{
			var repository = DeviceDownloadAndProjectIntegrityTests.Fake<IRepository>.Create();
			var factory = DeviceDownloadAndProjectIntegrityTests.Fake<IRepositoryFactory>.Create((name, args) => repository);
			var usedChannelRefs = new UsedChannelRefs { DeviceDownloadAndProjectIntegrityTests.Fake<IChannelRefModel>.Create() };
			var build = typeof(ConnectionChannelsCollection).GetMethod("CreateCollection", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(IComponentModelBase), typeof(IRepositoryFactory), typeof(IUsedChannelRefCollection) }, null);

			var channels = (IEnumerable<IChannelSimpleModel>)build.Invoke(null, new object[] { DeviceDownloadAndProjectIntegrityTests.Fake<IComponentModelBase>.Create(), factory, usedChannelRefs });

			Assert.Empty(channels);
		}

		/// <summary>
		/// A device list that can change under Mono (SelsatiaObservableCollection refreshes WPF collection views on changes).
		/// </summary>
		private sealed class Devices : ObservableCollection<IPhysicalDeviceModel>, IObservableCollection<IPhysicalDeviceModel>
		{
		}

		/// <summary>
		/// The used channel references, handed in.
		/// </summary>
		private sealed class UsedChannelRefs : ObservableCollection<IChannelRefModel>, IUsedChannelRefCollection
		{
		}

		/// <summary>
		/// Subscribes directly, standing in for WPF's CollectionChangedEventManager.
		/// </summary>
		private sealed class DirectObserverFactory : ICollectionObserverFactory
		{
			private INotifyCollectionChanged publisher;

			public ICollectionObserverFactory Observe(INotifyCollectionChanged publisher)
			{
				this.publisher = publisher;
				return this;
			}

			public ICollectionObserverFactory OnChangeDo(Action<NotifyCollectionChangedEventArgs> handleCollectionChange)
			{
				this.publisher.CollectionChanged += (sender, args) => handleCollectionChange(args);
				return this;
			}

			public ICollectionObserverFactory OnChangeDo(Action handleCollectionChange) => this.OnChangeDo(_ => handleCollectionChange());

			public IWeakCollectionChangeHandler Register(IWeakEventListenerHost weakEventListenerHost) => null;
		}
	}
}
