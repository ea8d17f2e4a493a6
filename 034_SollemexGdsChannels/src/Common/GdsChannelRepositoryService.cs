/*
 * Provides repository access for the currently opened project. A single repository is created at
 * construction and owned by this service until Dispose. The retrieval methods resolve the opened
 * project on every call and read its scene set, timer or device child collections. The channel
 * queries walk the child devices of a given device model and keep the channels whose type URN
 * matches. CreateElement and DeleteElement stage the entity change and an update of the affected
 * channel, then commit both with one SaveChanges labelled by the entity name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.GdsChannels.Scenes.Models;
using Sollemex.GdsChannels.Timer.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;

namespace Sollemex.GdsChannels.Common
{
    /// <summary>
    ///     RepositoryService for GdsChannels
    /// </summary>
    public class GdsChannelRepositoryService : IGdsChannelRepositoryService, IDisposable
    {
        /// <summary>
        /// GetChannelsByType compares these URNs with each channel's TypeUrn by exact,
        /// case-sensitive string equality.
        /// </summary>
        internal const string SceneSetChannelUrn = "de.selsatia.schema.channels.SceneSet";
        internal const string TimerChannelUrn = "de.selsatia.schema.channels.Timer";
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GdsChannelRepositoryService" /> class.
        /// </summary>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <exception cref="System.ArgumentNullException">repositoryFactory</exception>
        public GdsChannelRepositoryService(IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider)
        {
            // Only the factory is checked here; currentProjectProvider is stored as given and is
            // first used when a project part is resolved.
            if (repositoryFactory == null)
            {
                throw new ArgumentNullException("repositoryFactory");
            }

            this.currentProjectProvider = currentProjectProvider;
            // The repository is created once and shared by every method, and it is released only
            // in Dispose(true).
            Repository = repositoryFactory.CreateRepository();
        }

        public IRepository Repository { get; private set; }

        public IServiceObject RetrieveProjectParts()
        {
            // The scene set, timer and device collections lie under the opened project.
            return currentProjectProvider.GetCurrentOpenedProject();
        }

        public IdObject CreateIdObject(QualifiedName qualifiedName)
        {
            // The new id is built against whatever project is open at the moment of the call,
            // because RetrieveProjectParts asks the provider each time.
            return IdObject.CreateNewId(RetrieveProjectParts(), qualifiedName);
        }

        public ModelCollection<SceneSetModel> RetrieveSceneSets()
        {
            // The cast requires that the repository return a ModelCollection; any other collection
            // type throws InvalidCastException.
            return (ModelCollection<SceneSetModel>)Repository.GetChildCollection<SceneSetModel>(RetrieveProjectParts(), QualifiedName.SceneSets);
        }

        public ModelCollection<TimerModel> RetrieveTimers()
        {
            return (ModelCollection<TimerModel>)Repository.GetChildCollection<TimerModel>(RetrieveProjectParts(), QualifiedName.Timer);
        }

        public ModelCollection<IDeviceModel> RetrieveDeviceModels()
        {
            return (ModelCollection<IDeviceModel>)Repository.GetChildCollection<IDeviceModel>(RetrieveProjectParts(), QualifiedName.Device);
        }

        public IEnumerable<IChannelModel> GetSceneSetChannels(IDeviceModel deviceModel)
        {
            return GetChannelsByType(deviceModel, SceneSetChannelUrn);
        }

        public IEnumerable<IChannelModel> GetTimerChannels(IDeviceModel deviceModel)
        {
            return GetChannelsByType(deviceModel, TimerChannelUrn);
        }

        public void CreateElement<T>(T model, IChannelModel channelModel, string entityName) where T : class, IServiceObject
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // The channel is updated alongside the new entity so that the single SaveChanges below
            // commits both changes together.
            Repository.Create(model);
            Repository.Update(channelModel);

            Repository.SaveChanges(
                "CreateEntity",
                new LocalizationElement(entityName, false));
        }

        public void DeleteElement<T>(T model, IChannelModel usedChannel, string entityName) where T : class, IServiceObject
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            Repository.Delete(model);

            // When usedChannel is null, only the deletion is committed.
            if (usedChannel != null)
            {
                Repository.Update(usedChannel);
            }

            Repository.SaveChanges(
                "DeleteEntity",
                new LocalizationElement(entityName, false));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // When disposing is false, nothing is released.
            if (!disposing)
            {
                return;
            }

            if (Repository != null)
            {
                Repository.Dispose();
            }
        }

        private IEnumerable<IChannelModel> GetChannelsByType(IDeviceModel deviceModel, string channelTypeUrn)
        {
            // The list is filled eagerly because each collection is disposed when its using block
            // ends, so a deferred Where could not be enumerated afterwards. For example, two child
            // devices that each have three channels, one of them a Timer, yield two channels for
            // TimerChannelUrn.
            var channels = new List<IChannelModel>();

            // Only the direct child devices of deviceModel (QualifiedName.Devices) are searched;
            // channels of deviceModel itself are not included.
            using (var devices = (ModelCollection<IDeviceModel>)Repository.GetChildCollection<IDeviceModel>(deviceModel, QualifiedName.Devices))
            {
                foreach (var device in devices)
                {
                    using (var channelCollection = (ModelCollection<IChannelModel>)Repository.GetChildCollection<IChannelModel>(device, QualifiedName.Channels))
                    {
                        channels.AddRange(
                            channelCollection.Where(
                                channel => channel.TypeUrn == channelTypeUrn));
                    }
                }
            }

            return channels;
        }
    }
}
