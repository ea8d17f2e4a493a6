/*
 * Declares the contract of a disposable service that exposes and edits the functional channels of
 * physical devices. It returns observable collections of a device's channels, enables, moves and
 * disables channels, and adds and removes input, output, scene-set and trigger data points on
 * channel models. It also creates and deletes time or scene settings on switch-time,
 * switch-time-set and scene-set models.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
    using System;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
    using Selsatia.Sollemex.Universal.Collections;

    public interface IFunctionalChannelService : IDisposable
    {
        /// <summary>
        /// The collection is typed to T, whereas GetAllFunctionalChannels returns channels under
        /// the common IChannelModel type.
        /// </summary>
        IObservableCollection<T> GetChannels<T>(IPhysicalDeviceModel deviceModel) where T : class, IChannelModel;

        IObservableCollection<IChannelModel> GetAllFunctionalChannels(IPhysicalDeviceModel deviceModel);

        void EnableChannel<T>(IPhysicalDeviceModel physicalDeviceModel) where T : class, IChannelModel;

        void EnableChannel<T>(IChannelModel channel) where T : class, IChannelModel;

        /// <summary>
        /// Both MoveChannel overloads return a T: one moves onto a device, the other onto a target
        /// channel of the same type.
        /// </summary>
        T MoveChannel<T>(T source, IPhysicalDeviceModel device) where T : class, IChannelModel;

        T MoveChannel<T>(T source, T target) where T : class, IChannelModel;

        void DisableChannel<T>(T channelModel) where T : class, IChannelModel;

        /// <summary>
        /// Here T has no constraint, so the caller picks the type of parent to ask for.
        /// </summary>
        T GetParentDeviceOf<T>(IServiceObject model);

        void UpdateModel(IServiceObject model);

        bool HasFreeChannel<T>(IPhysicalDeviceModel device) where T : class, IChannelModel;

        /// <summary>
        /// T is constrained only to IChannelModel, not to class, so value types implementing it are
        /// accepted here, as in RemoveSceneSetDataPoint and CreateTriggerDatapoint.
        /// </summary>
        void CreateSceneOrOutputDataPoint<T>(T sceneSetModel, string datapointModelId) where T : IChannelModel;

        void RemoveInputDataPoint(IChannelModel model, string datapoint);

        void RemoveOutputDataPoint(IChannelModel model, string datapoint);

        void RemoveSceneSetDataPoint<T>(T model, string dataPointId) where T : IChannelModel;

        /// <summary>
        /// These overloads differ only by model type; the Delete overloads below mirror them and
        /// also take the ISceneSetting to remove.
        /// </summary>
        void CreateTimeOrSceneSetting(ISwitchTimeModel model);

        void CreateTimeOrSceneSetting(ISceneSetModel model);

        void CreateTimeOrSceneSetting(ISwitchTimeSetModel model);

        void DeleteTimeOrSceneSetting(ISceneSetModel model, ISceneSetting timerConfiguration);

        void DeleteTimeOrSceneSetting(ISwitchTimeModel model, ISceneSetting timerConfiguration);

        void DeleteTimeOrSceneSetting(ISwitchTimeSetModel model, ISceneSetting timerConfiguration);

        void CreateTriggerDatapoint<T>(T model, IDataPointModel dp) where T : IChannelModel;
    }
}
