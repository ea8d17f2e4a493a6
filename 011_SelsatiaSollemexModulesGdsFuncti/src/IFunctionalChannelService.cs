namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts
{
    using System;

    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

    /// <summary>
    /// Creates, deletes, enables and resets timer or scene settings; disposable, so release it
    /// after use.
    /// </summary>
    public interface IFunctionalChannelService : IDisposable
    {
        #region Create
        void CreateTimeOrSceneSetting(ISwitchTimeModel model);

        void CreateTimeOrSceneSetting(ISceneSetModel model);

        void CreateTimeOrSceneSetting(ISwitchTimeSetModel model);
        #endregion

        #region Delete
        /// <summary>
        /// Delete overloads take the owning model and the configuration to remove from it.
        /// </summary>
        void DeleteTimeOrSceneSetting(ISceneSetModel model, ISceneSetting timerConfiguration);

        void DeleteTimeOrSceneSetting(ISwitchTimeModel model, ISceneSetting timerConfiguration);

        void DeleteTimeOrSceneSetting(ISwitchTimeSetModel model, ISceneSetting timerConfiguration);
        #endregion

        #region Update
        /// <summary>
        /// Despite the name, active defaults to false, so omitting it deactivates; pass true to
        /// activate.
        /// </summary>
        void DeActivateTimeOrSceneSetting(ISwitchTimeSetModel model, ISceneSetting timerConfiguration, bool active = false);
        #endregion

        #region FunctionTimer
        /// <summary>
        /// Resets the given function timer model.
        /// </summary>
        void ResetFunctionTimer(IFunctionTimerModel model);
        #endregion
    }
}
