/*
 * Keeps scene sets and timers consistent with the data points, devices and channels they refer to
 * by hooking callbacks into the repository factory. Initialize adds the scene-set and timer tiles
 * to "ProjectTilesRegion" when a region manager is present, then calls RegisterActions. Deleting
 * or updating a data point is passed on to the scene sets and timers that the two "used by"
 * lookups report as using it. Deleting a device deletes its scene sets and timers, and a newly
 * created, enabled scene-set or timer channel is switched off and saved.
 */
using System;
using System.Globalization;
using System.Linq;
using Sollemex.GdsChannels.Common;
using Sollemex.GdsChannels.Scenes;
using Sollemex.GdsChannels.Scenes.Models;
using Sollemex.GdsChannels.Timer;
using Sollemex.GdsChannels.Timer.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.GdsChannels
{
	public class GdsChannelModule : IModule
	{
		private readonly IComponentContext container;
		private readonly IRegionManager regionManager;
		private readonly IRepositoryFactory repositoryFactory;
		/// <summary>
		/// Used directly by the channel-reconciling methods; the device-delete lambdas resolve the
		/// service from the container each time they run instead.
		/// </summary>
		private readonly IGdsChannelRepositoryService gdsChannelRepositoryService;

		public GdsChannelModule(
			IComponentContext container,
			IRegionManager regionManager,
			IRepositoryFactory repositoryFactory,
			IGdsChannelRepositoryService gdsChannelRepositoryService,
			IDataPointUsedByControllerScenes dataPointDataPointUsedByControllerScenes,
			IDataPointUsedByControllerTimer dataPointUsedByControllerTimer)
		{
			this.container = container;
			this.regionManager = regionManager;
			this.repositoryFactory = repositoryFactory;
			this.gdsChannelRepositoryService = gdsChannelRepositoryService;
			this.DataPointUsedByControllerScenes = dataPointDataPointUsedByControllerScenes;
			this.DataPointUsedByControllerTimer = dataPointUsedByControllerTimer;
		}

		/// <summary>
		/// These handler properties stay null until RegisterActions assigns them.
		/// </summary>
		internal Action<IServiceObject, IRepository> DeleteSceneSetsFromDevice { get; private set; }

		internal Action<IServiceObject, IRepository> DeleteTimersFromDevice { get; private set; }

		internal Action<IServiceObject, IRepository> DisableAllNewCreatedChannels { get; private set; }

		/// <summary>
		/// Matches only enabled channels of the scene-set or timer URN, so channels that are
		/// already disabled are not updated a second time.
		/// </summary>
		internal Predicate<IServiceObject> TimerSceneSetChannelPredicate { get; private set; }

		private IDataPointUsedByControllerScenes DataPointUsedByControllerScenes { get; set; }

		private IDataPointUsedByControllerTimer DataPointUsedByControllerTimer { get; set; }

		public void Initialize()
		{
			// Without a region manager no views are added, but the repository actions are still
			// registered.
			if (this.regionManager != null)
			{
				// The view is resolved by name only when the region asks the factory lambda for
				// it.
				this.regionManager.RegisterViewWithRegion(
					"ProjectTilesRegion",
					() => this.container.ResolveNamed<TileView>("SceneSetTileView"));


				this.regionManager.RegisterViewWithRegion(
					"ProjectTilesRegion",
					() => this.container.ResolveNamed<TileView>("TimerTileView"));
			}

			this.RegisterActions();
		}

		internal void RegisterActions()
		{
			// Scenes and timers each get their own handler for data point deletes and updates.
			this.repositoryFactory.RegisterDeleteAction<IDataPointModel>(this.DeleteDatapointFromScenes);
			this.repositoryFactory.RegisterDeleteAction<IDataPointModel>(this.DeleteDatapointFromTimers);

			this.repositoryFactory.RegisterUpdateAction<IDataPointModel>(this.UpdateDatapointInTimers);
			this.repositoryFactory.RegisterUpdateAction<IDataPointModel>(this.UpdateDatapointsInScenes);

			this.DeleteSceneSetsFromDevice = (model, repository) =>
			{
				// The retrieved collection is disposed once the loop ends; scene sets match when
				// their DeviceId equals the deleted model's Id.Id.
				using (var sceneSets = this.container.Resolve<IGdsChannelRepositoryService>().RetrieveSceneSets())
				{
					foreach (var sceneSet in sceneSets.Where(x => x.DeviceId == model.Id.Id))
					{
						repository.Delete(sceneSet);
					}
				}
			};
			// Runs only for deleted objects that are device models.
			this.repositoryFactory.RegisterDeleteAction(x => x is IDeviceModel, this.DeleteSceneSetsFromDevice);

			this.DeleteTimersFromDevice = (model, repository) =>
			{
				using (var timers = this.container.Resolve<IGdsChannelRepositoryService>().RetrieveTimers())
				{
					foreach (var timer in timers.Where(x => x.DeviceId == model.Id.Id))
					{
						repository.Delete(timer);
					}
				}
			};
			this.repositoryFactory.RegisterDeleteAction(x => x is IDeviceModel, this.DeleteTimersFromDevice);

			this.DisableAllNewCreatedChannels = (model, repository) =>
			{
				// Objects that are not channels pass through unchanged.
				var channel = model as IChannelModel;
				if (channel == null)
				{
					return;
				}

				channel.Enabled = false;
				repository.Update(channel);
			};

			this.TimerSceneSetChannelPredicate = x =>
			{
				var channel = x as IChannelModel;
				return
					channel != null &&
					channel.Enabled &&
					(channel.TypeUrn == "de.selsatia.schema.channels.SceneSet" ||
					 channel.TypeUrn == "de.selsatia.schema.channels.Timer");
			};

			this.repositoryFactory.RegisterCreateAction(this.TimerSceneSetChannelPredicate, this.DisableAllNewCreatedChannels);
		}

		private void DeleteDatapointFromScenes(IDataPointModel model, IRepository repository)
		{
			// The Cast throws InvalidCastException if the lookup returns anything other than
			// SceneSetModel instances.
			var sceneSets = this.DataPointUsedByControllerScenes.GetUsingObjects(model).Cast<SceneSetModel>();

			foreach (var sceneSet in sceneSets)
			{
				// Only the first entry whose object id equals the deleted id is removed.
				var dataPoint = sceneSet.DataPoints.FirstOrDefault(x => x.Object.Id.Equals(model.Id));
				if (dataPoint != null)
				{
					sceneSet.DeleteDataPoint(dataPoint.Object);
				}

				// The trigger reference is checked separately from the data point list; the null
				// check handles scene sets that have no trigger.
				if (sceneSet.TriggerDataPoint.Object != null && sceneSet.TriggerDataPoint.Object.Id.Equals(model.Id))
				{
					sceneSet.TriggerDataPoint.Object = null;
				}

				// Each scene set returned by the lookup is saved, whether or not anything was
				// removed from it.
				repository.Update(sceneSet);
			}
		}

		private void DeleteDatapointFromTimers(IDataPointModel model, IRepository repository)
		{
			var timers = this.DataPointUsedByControllerTimer.GetUsingObjects(model).Cast<TimerModel>();

			foreach (var timer in timers)
			{
				// Entries whose DataPoint reference is null are skipped, so they can never match.
				var dataPoint =
					timer.DataPoints.FirstOrDefault(x => x.DataPoint != null && x.DataPoint.Object.Id.Equals(model.Id));
				if (dataPoint != null)
				{
					timer.DeleteDataPoint(dataPoint.DataPoint.Object);
				}

				repository.Update(timer);
			}
		}

		private void UpdateDatapointInTimers(IDataPointModel model, IRepository repository)
		{
			var timers = this.DataPointUsedByControllerTimer.GetUsingObjects(model).Cast<TimerModel>();
			foreach (var timer in timers)
			{
				var dataPoint =
					timer.DataPoints.FirstOrDefault(x => x.DataPoint != null && x.DataPoint.Object.Id.Equals(model.Id));
				if (dataPoint != null)
				{
					// The stored value goes through the data point's converter using the invariant
					// culture and is written back as a string. A format or overflow failure clears
					// the value to null; exceptions of any other type propagate out of the
					// handler.
					var oldValue = dataPoint.Value;
					if (oldValue != null)
					{
						try
						{
							var newConvertedValue = model.Converter(oldValue, CultureInfo.InvariantCulture);
							dataPoint.Value = TypeConversion.ConvertToString(newConvertedValue, CultureInfo.InvariantCulture);
						}
						catch (FormatException)
						{
							dataPoint.Value = null;
						}
						catch (OverflowException)
						{
							dataPoint.Value = null;
						}
					}
				}

				repository.Update(timer);
			}
		}

		private void UpdateDatapointsInScenes(IDataPointModel model, IRepository repository)
		{
			// The using scene sets are saved again without being changed here.
			var sceneSets = this.DataPointUsedByControllerScenes.GetUsingObjects(model).Cast<SceneSetModel>();

			foreach (var sceneSet in sceneSets)
			{
				repository.Update(sceneSet);
			}
		}

		private void UpdateChannelsInScenes(IDeviceModel deviceModel, IRepository repository)
		{
			// Materialised once so the All check below does not query the channels again for each
			// scene set.
			var localSceneSetChannels = this.gdsChannelRepositoryService.GetSceneSetChannels(deviceModel).ToList();
			var globalSceneSets = this.gdsChannelRepositoryService.RetrieveSceneSets();
			var deviceSceneSets = globalSceneSets.Where(s => s.DeviceId == ((IServiceObject)deviceModel).Id.Id);
			foreach (var deviceSceneSet in deviceSceneSets)
			{
				// A scene set whose ChannelIdentifier matches none of the device's scene-set
				// channel ids is pointed at the string form of Guid.Empty and saved.
				if (localSceneSetChannels.All(c => c.Id.Id != deviceSceneSet.ChannelIdentifier))
				{
					deviceSceneSet.ChannelIdentifier = Guid.Empty.ToString();
					repository.Update(deviceSceneSet);
				}
			}
		}

		private void UpdateChannelsInTimers(IDeviceModel deviceModel, IRepository repository)
		{
			var localTimerChannels = this.gdsChannelRepositoryService.GetTimerChannels(deviceModel).ToList();
			var globalTimers = this.gdsChannelRepositoryService.RetrieveTimers();
			var deviceTimers = globalTimers.Where(s => s.DeviceId == ((IServiceObject)deviceModel).Id.Id);
			foreach (var deviceTimer in deviceTimers)
			{
				// Same rule as for scene sets: a timer whose channel no longer exists on the
				// device gets the string form of Guid.Empty.
				if (localTimerChannels.All(c => c.Id.Id != deviceTimer.ChannelIdentifier))
				{
					deviceTimer.ChannelIdentifier = Guid.Empty.ToString();
					repository.Update(deviceTimer);
				}
			}
		}
	}
}
