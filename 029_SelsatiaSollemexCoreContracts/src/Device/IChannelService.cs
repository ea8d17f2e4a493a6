using System;
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Channel lookup, creation, update and removal for devices, components and sub devices, kept
    /// in one service so every module edits channels the same way.
    /// </summary>
    public interface IChannelService
    {
        /// <summary>
        ///     deletes the channel from its parent given in the model
        /// </summary>
        /// <param name="model">that is to be deleted</param>
        void DeleteChannel(IChannelModel model);

        /// <summary>
        /// Returns an observable collection, so callers can bind to it and see channels being added
        /// or removed under the parent.
        /// </summary>
        IObservableCollection<IChannelModel> GetChannels(IServiceObject parent);

        /// <summary>
        ///     Enumerates channels for a given configuration service object.
        /// </summary>
        /// <param name="device">The object from which to receive related channels.</param>
        /// <param name="repository">Repository to get the channels from</param>
        /// <returns>The collection of channels.</returns>
        IEnumerable<IChannelModel> GetChannels(IPhysicalDeviceModel device, IRepository repository = null);

        /// <summary>
        ///     the given function updates the model data and saves the updated
        ///     data in the configuration service
        /// </summary>
        /// <param name="channelModel">the channelModel to update</param>
        /// <param name="historyKey">changelog key to use</param>
        /// <param name="localizedElements">List of localized elements</param>
        void UpdateAndSaveChannel<T>(T channelModel, string historyKey = null, params LocalizationElement[] localizedElements) where T : IChannelModel;

        /// <summary>
        ///     the given function updates the model data and saves the updated
        ///     data in the configuration service
        /// </summary>
        /// <param name="channelModel">the channelModel to update</param>
        /// <param name="historyKeyAndValues">changelog key and values to use</param>
        void UpdateAndSaveChannel<T>(T channelModel, IHistoryElement historyKeyAndValues) where T : IChannelModel;

        /// <summary>
        ///     the given function calculates the nest parent of the channel
        ///     parent before the channel itself or its parents, so that the
        ///     parent is calculated is not necessarily the direkt parent of
        ///     the channel
        /// </summary>
        /// <param name="channelModel">the channel model</param>
        /// <returns>next existing parent of the channel</returns>
        IServiceObject GetHostofChannel(IChannelModel channelModel);

        /// <summary>
        ///     the given function calculates the parent of input channel
        /// </summary>
        /// <param name="dataPointModel">The model for which the parent is required</param>
        /// <returns>The parent of the input model</returns>
        IChannelModel GetHostingChannel(IDataPointModel dataPointModel);

        /// <summary>
        /// Alarm components return nothing, while generic components return a string, so callers of
        /// the two overloads cannot treat them alike.
        /// </summary>
        void CreateComponentChannels(IPackageAlarmComponentModel devicePackageAlarmComponentModel, IServiceObject parent, IRepository repository);

        string CreateComponentChannels(IPackageComponentModel devicePackageComponentModel, IComponentModelBase parentComponent, IRepository repository, Predicate<IChannelModel> overrideEnabledFromPackage = null);

        /// <summary>
        /// Takes the parent package component as well as the sub component, so the channels are
        /// built in the context of both.
        /// </summary>
        string CreateSubComponentChannels(IPackageComponentModel devicePackageComponentModel, IPackageSubComponentModel devicePackageSubComponentModel, IComponentModelBase parentComponent, IRepository repository);

        /// <summary>
        /// Builds the channels of one sub device from its package description into the given
        /// repository.
        /// </summary>
        void CreateDeviceChannels(IRepository repository, IPackageSubDeviceModel devicePackageSubDeviceModel, ISubDeviceModel subDeviceModel);

        /// <summary>
        /// Pass existingLogicalNames to take account of names already in use; the predicate decides
        /// which of the new channels are active.
        /// </summary>
        IEnumerable<IChannelModel> CreateChannelModels(IEnumerable<IPackageChannelModel> channels, IServiceObject parent, IRepository repository, HashSet<string> existingLogicalNames = null, Predicate<IChannelModel> isActive = null, params IPackageModelBase[] dependencies);

        /// <summary>
        ///     Get all channels from all hosts which are not the given channelHost. This is for example used for checking every
        ///     host or if they contain any dependend relation to the given model.
        /// </summary>
        /// <param name="channelHost">Channel host which is not needed for the result list</param>
        /// <returns>IEnumerable with all channels not being the given</returns>
        IEnumerable<IChannelModel> AllOtherChannels(IServiceObject channelHost, IEntityModel model);
    }
}
