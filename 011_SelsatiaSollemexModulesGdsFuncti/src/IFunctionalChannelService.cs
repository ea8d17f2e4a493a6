/*
 * Service contract for the functional channels of a physical device, and it is disposable. Channel
 * operations are generic and constrained to IChannelModel: they query, enable, move and disable
 * channels and look for free ones. Data point operations add or remove scene, output, trigger and
 * input data points on a channel. Time or scene settings have create and delete overloads for
 * switch-time, scene-set and switch-time-set models, and only the switch-time-set model has an
 * activation toggle.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts
{
    using System;
    using System.Collections.Generic;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
    using Selsatia.Sollemex.Universal.Collections;

    public interface IFunctionalChannelService : IDisposable
    {
        #region Channels
        IObservableCollection<T> GetChannels<T>(IPhysicalDeviceModel deviceModel) where T : class, IChannelModel;

        IObservableCollection<IChannelModel> GetAllFunctionalChannels(IPhysicalDeviceModel deviceModel);

        void EnableChannel<T>(IPhysicalDeviceModel physicalDeviceModel) where T : class, IChannelModel;

        void EnableChannel<T>(IChannelModel channel) where T : class, IChannelModel;

        /// <summary>
        /// Both MoveChannel overloads return T, one moving onto a device and the other onto a
        /// target channel.
        /// </summary>
        T MoveChannel<T>(T source, IPhysicalDeviceModel device) where T : class, IChannelModel;

        T MoveChannel<T>(T source, T target) where T : class, IChannelModel;

        void DisableChannel<T>(T channelModel) where T : class, IChannelModel;

        T GetParentDeviceOf<T>(IServiceObject model);

        void UpdateModel(IServiceObject model);

        bool HasFreeChannel<T>(IPhysicalDeviceModel device) where T : class, IChannelModel;

        /// <summary>
        /// Chooses from a supplied sequence rather than from a device, unlike HasFreeChannel.
        /// </summary>
        T GetFirstFreeChannel<T>(IEnumerable<T> channels) where T : class, IChannelModel;
        #endregion

        #region DataPoints
        /// <summary>
        /// T needs only IChannelModel here; unlike the channel methods, there is no class
        /// constraint.
        /// </summary>
        void CreateSceneOrOutputDataPoint<T>(T sceneSetModel, string datapointModelId) where T : IChannelModel;

        void CreateTriggerDatapoint<T>(T model, IDataPointModel dp) where T : IChannelModel;

        void RemoveInputDataPoint(IChannelModel model, string datapoint);

        void RemoveOutputDataPoint(IChannelModel model, string datapoint);

        void RemoveSceneSetDataPoint<T>(T model, string dataPointId) where T : IChannelModel;
        #endregion

        #region Create
        void CreateTimeOrSceneSetting(ISwitchTimeModel model);

        void CreateTimeOrSceneSetting(ISceneSetModel model);

        void CreateTimeOrSceneSetting(ISwitchTimeSetModel model);
        #endregion

        #region Delete
        void DeleteTimeOrSceneSetting(ISceneSetModel model, ISceneSetting timerConfiguration);

        void DeleteTimeOrSceneSetting(ISwitchTimeModel model, ISceneSetting timerConfiguration);

        void DeleteTimeOrSceneSetting(ISwitchTimeSetModel model, ISceneSetting timerConfiguration);
        #endregion

        #region Update
        /// <summary>
        /// When active is omitted it is false, so a call with only the model and configuration
        /// passes false.
        /// </summary>
        void DeActivateTimeOrSceneSetting(ISwitchTimeSetModel model, ISceneSetting timerConfiguration, bool active = false);
        #endregion

        #region FunctionTimer
        void ResetFunctionTimer(IFunctionTimerModel model);
        #endregion
    }
}
