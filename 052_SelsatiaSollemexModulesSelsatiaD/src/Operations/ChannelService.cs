/*
 * Builds channel models for devices, sub-devices and components from package channel definitions,
 * and wraps repository access for reading, updating and deleting channels. Creation prefers the
 * first registered factory that accepts a package channel, and otherwise falls back to a generic
 * model with a new id under the parent's URI. The Create*Channels methods work in a
 * caller-supplied repository: each one stores the channel and then its valid data points. They
 * leave saving to the caller. The read and update methods open their own short-lived repository
 * each time.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using static Selsatia.Sollemex.Core.Contracts.QualifiedNames;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    public class ChannelService : IChannelService
    {
        private readonly IEnumerable<IChannelModelFactory> channelModelFactories;
        /// <summary>
        /// Fallback constructor used when no registered factory can create the package channel.
        /// </summary>
        private readonly Func<IIdObject, IChannelInformation, IChannelModel> createGenericChannelModel;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDataPointOperations dataPointOperations;

        public ChannelService(IRepositoryFactory repositoryFactory, IEnumerable<IChannelModelFactory> channelModelFactories, Func<IIdObject, IChannelInformation, IChannelModel> createGenericChannelModel, IDataPointOperations datapointOperations)
        {
            this.dataPointOperations = datapointOperations;
            this.repositoryFactory = repositoryFactory;
            this.channelModelFactories = channelModelFactories;
            this.createGenericChannelModel = createGenericChannelModel;
        }

        /// <summary>
        /// Only the factory path receives existingNames, smartIndex-independent dependencies and a
        /// non-null name list. The generic path ignores existingNames and dependencies but keeps
        /// smartIndex in the channel information. Factory order decides the winner when several
        /// factories accept the same channel.
        /// </summary>
        public IChannelModel CreateChannelModel(IPackageChannelModel channel, string parentUri, IEnumerable<string> existingNames = null, string smartIndex = null, params IPackageModelBase[] dependencies)
        {
            var factory = channelModelFactories.FirstOrDefault(fac => fac.CanCreate(channel));
            if (factory != null)
            {
                return factory.Create(channel, parentUri, smartIndex, existingNames ?? new string[0], dependencies);
            }

            var channelInformation = new ChannelInformation(channel.Name, channel.TypeUrn, channel.Name, channel.FieldType, channel.FieldHandlerName, channel.Enabled, channel.Visible, channel.ObjectId, channel.Index, channel.DefaultIcon, smartIndex);
            return createGenericChannelModel(IdObject.CreateNewId(parentUri, Container.Channel), channelInformation);
        }

        public void CreateComponentChannels(IPackageAlarmComponentModel devicePackageAlarmComponentModel, IIdObject parent, IRepository repository)
        {
            var existingNames = new List<string>();
            // The index is 1-based and increases per created channel, giving each channel a smart
            // index of "1", "2" and so on. Names are collected so later channels can be created
            // knowing the earlier logical names.
            var index = 1;
            foreach (var channel in GetUnhiddenChannels(devicePackageAlarmComponentModel.Channels))
            {
                // Unlike the component overload, this one ignores channel.Count and creates
                // exactly one model per visible channel.
                var channelModel = CreateChannelModel(channel, parent.UriString, existingNames, (index++).ToString(), devicePackageAlarmComponentModel);
                existingNames.Add(channelModel.LogicalName);
                repository.Create(channelModel);
                dataPointOperations.CreateValidDataPointsOfChannel(channelModel, channel, repository);
            }
        }

        public void CreateComponentChannels(IPackageComponentModelBase devicePackageComponentModel, IIdObject parent, IRepository repository)
        {
            var existingNames = new List<string>();
            var index = 1;

            //Create the channels of devicemodel
            foreach (var channel in GetUnhiddenChannels(devicePackageComponentModel.Channels))
            {
                // Each package channel is expanded Count times, and the index keeps running across
                // channels. For example, channel A with Count 2 and B with Count 1 yield "1", "2",
                // "3". A Count of 0 creates nothing.
                for (var currentCHannel = 0; currentCHannel < channel.Count; currentCHannel++)
                {
                    var channelModel = CreateChannelModel(channel, parent.UriString, existingNames, (index++).ToString(), devicePackageComponentModel);
                    existingNames.Add(channelModel.LogicalName);
                    repository.Create(channelModel);
                    dataPointOperations.CreateValidDataPointsOfChannel(channelModel, channel, repository);
                }
            }
        }

        public void CreateDeviceChannels(IRepository repository, IPackageSubDeviceModel devicePackageSubDeviceModel, ISubDeviceModel subDeviceModel)
        {
            var existingNames = new List<string>();
            foreach (var channel in GetUnhiddenChannels(devicePackageSubDeviceModel.Channels))
            {
                // Sub-device channels get no smart index and are parented under the sub-device's
                // id.
                var channelModel = CreateChannelModel(channel, subDeviceModel.Id.UriString, existingNames);
                existingNames.Add(channelModel.LogicalName);
                repository.Create(channelModel);
                dataPointOperations.CreateValidDataPointsOfChannel(channelModel, channel, repository);
            }
        }

        /// <summary>
        /// Deletes and saves at once, recording the channel's entity name as the history entry.
        /// </summary>
        public void DeleteChannel(IChannelModel model)
        {
            using (var repo = repositoryFactory.CreateRepository())
            {
                repo.Delete(model);
                repo.SaveChanges(nameof(DeleteChannel), new LocalizationElement(model.EntityName, false));
            }
        }

        public IObservableCollection<IChannelModel> GetChannels(IServiceObject parent)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                return repository.GetChildCollection<IChannelModel>(parent, Container.Channel);
            }
        }

        /// <summary>
        /// The host is the entity whose id is the parent of the channel's id.
        /// </summary>
        public IServiceObject GetHostofChannel(IChannelModel channelModel)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                return repository.GetById<IServiceObject>(channelModel.Id.GetParentIdObject());
            }
        }

        public IChannelModel GetHostingChannel(Core.Contracts.DataPoints.IDataPointModel dataPointModel)
        {
            using(var repository = repositoryFactory.CreateRepository())
            {
                return repository.GetParent<IChannelModel>(dataPointModel);
            }
        }

        public void UpdateAndSaveChannel<T>(T channelModel, string historyKey = null, params LocalizationElement[] localizedElements) where T : IChannelModel
        {
            using (var repo = repositoryFactory.CreateRepository())
            {
                // A history entry is written only when a key and at least one localization element
                // are given. Otherwise the channel is saved with no history key.
                if (historyKey != null && localizedElements.Any())
                {
                    repo.Update(channelModel);
                    repo.SaveChanges(historyKey, localizedElements);
                    return;
                }

                repo.UpdateAndSave(channelModel);
            }
        }

        public void UpdateAndSaveChannel<T>(T channelModel, IHistoryElement historyElement) where T : IChannelModel
        {
            UpdateAndSaveChannel(channelModel, historyElement.HistoryKey, historyElement.LocalizationElements);
        }

        public IEnumerable<IChannelModel> AllOtherChannels(IServiceObject channelHost,
            IEntityModel model)
        {
            var channels = GetChannels(channelHost);

            if (channels != null)
            {
                // The filter is lazy and compares by id. A null collection yields an empty list
                // rather than null.
                return channels.Where(c => !c.Id.Equals(model.Id));
            }

            return new List<IChannelModel>();
        }

        /// <summary>
        /// The hint comparison is exact and case-sensitive. Channels marked "hide" or "dynamic" are
        /// skipped by every Create*Channels method, while a null hint counts as visible.
        /// </summary>
        static IEnumerable<IPackageChannelModel> GetUnhiddenChannels(IEnumerable<IPackageChannelModel> channels)
        {
            return channels.Where(c => c.ObvobexHint != "hide" && c.ObvobexHint != "dynamic");
        }


    }
}
