using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Sollemex.GdsChannels.Scenes.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Sollemex.GdsChannels.Timer.Models;
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;

namespace Sollemex.GdsChannels.Common
{
    /// <summary>
    /// Service that provides the ability to store and read the dimmchannels and scenes.
    /// </summary>
    public interface IGdsChannelRepositoryService : IDisposable
    {
        /// <summary>
        /// Gets the repository which is used by the service.
        /// </summary>
        IRepository Repository { get; }

        /// <summary>
        /// Forces the loading of projectParts from the repository service.
        /// </summary>
        /// <returns></returns>
        IServiceObject RetrieveProjectParts();

        /// <summary>
        /// Retrieves the scene sets.
        /// </summary>
        /// <returns></returns>
        ModelCollection<SceneSetModel> RetrieveSceneSets();

        /// <summary>
        /// Retrieves the device models held by the repository.
        /// </summary>
        ModelCollection<IDeviceModel> RetrieveDeviceModels();

        /// <summary>
        /// Gets the scene set channels which are not used by another scene set.
        /// </summary>
        /// <param name="deviceModel">The device model.</param>
        /// <returns></returns>
        IEnumerable<IChannelModel> GetSceneSetChannels(IDeviceModel deviceModel);

        /// <summary>
        /// Gets the timer channels which are not used by another timer.
        /// </summary>
        /// <param name="deviceModel">The device model.</param>
        /// <returns></returns>
        IEnumerable<IChannelModel> GetTimerChannels(IDeviceModel deviceModel);

        /// <summary>
        /// Creates or updates an element in the repository and creates a reference between the model and channel model.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model">The model.</param>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="entityName">The name of the model.</param>
        void CreateElement<T>(T model, IChannelModel channelModel, string entityName) where T : class, IServiceObject;

        /// <summary>
        /// Deletes an element from the repository and deletes the reference to the channel model.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model">The model.</param>
        /// <param name="usedChannel">The used channel.</param>
        /// <param name="entityName">The model name.</param>
        void DeleteElement<T>(T model, IChannelModel usedChannel, string entityName) where T : class, IServiceObject;

        /// <summary>
        /// Creates an id object with the project name provided by the repository service.
        /// </summary>
        /// <param name="qualifiedName">The qualified name.</param>
        /// <returns></returns>
        IdObject CreateIdObject(QualifiedName qualifiedName);

        /// <summary>
        /// Retrieves the timers stored in the repository.
        /// </summary>
        ModelCollection<TimerModel> RetrieveTimers();
    }
}
