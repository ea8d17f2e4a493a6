/*
 * Builds timer and scene setting view models for several kinds of parent view model. Each one gets
 * the parent's add command, delete command and channel model, plus services injected once into
 * this factory and shared by every item it creates. The three timer overloads all construct a
 * TimerSettingViewModel. The function-timer overload swaps in a delete command that can never
 * execute and sets a numbered display name. Scene settings get a SceneSettingViewModel, which also
 * needs the repository factory and the scene configuration rule.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ProjectIntegrity;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.ConfigurationHost;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.SceneDataPointConfiguration;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class TimerAndSceneSettingViewModelFactory : ITimerAndSceneSettingViewModelFactory
    {
        [SuppressMessage("ReSharper", "NotAccessedField.Local")]
        private readonly IFunctionalChannelServiceFactory serviceFactory;

        [SuppressMessage("ReSharper", "NotAccessedField.Local")]
        private readonly Func<IChannelModel, IFunctionalItemDataPointHost<IChannelModel>> createDataPointHost;

        /// <summary>
        /// Passed only to timer setting view models, which call it once per instance to build their
        /// timer configuration host.
        /// </summary>
        private readonly Func<IChannelModel, ITimerConfiguration, ITimerConfigurationHost> timerConfigurationHostCreator;
        /// <summary>
        /// The repository factory and the scene rule are used only by the scene setting overload.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ISceneConfigurationRule sceneConfigurationRule;

        [SuppressMessage("ReSharper", "NotAccessedField.Local")]
        private readonly IFocusSelectionBuffer selectionBuffer;
        private readonly SceneDataPointConfigurationViewModelFactory sceneDpConfigFactory;

        /// <summary>
        /// Only stores the dependencies and checks none for null, so a null value surfaces only
        /// when a created view model uses it.
        /// </summary>
        public TimerAndSceneSettingViewModelFactory(IFunctionalChannelServiceFactory serviceFactory, Func<IChannelModel, IFunctionalItemDataPointHost<IChannelModel>> createDataPointHost, IFocusSelectionBuffer focusSelectionBuffer,
            Func<IChannelModel, ITimerConfiguration, ITimerConfigurationHost> timerConfigurationHostCreator, IRepositoryFactory repositoryFactory,
            ISceneConfigurationRule sceneConfigurationRule, SceneDataPointConfigurationViewModelFactory sceneDpConfigFactory)
        {
            this.createDataPointHost = createDataPointHost;
            this.serviceFactory = serviceFactory;
            selectionBuffer = focusSelectionBuffer;
            this.timerConfigurationHostCreator = timerConfigurationHostCreator;
            this.repositoryFactory = repositoryFactory;
            this.sceneConfigurationRule = sceneConfigurationRule;
            this.sceneDpConfigFactory = sceneDpConfigFactory;
        }

        public ITimerSettingViewModel Create(SwitchTimeSetViewModel parent, ITimerConfiguration model)
        {
            return new TimerSettingViewModel(
                model, parent.AddCommand, parent.DeleteSwitchTimeSettingCommand, parent.Model, serviceFactory, createDataPointHost, selectionBuffer, timerConfigurationHostCreator, sceneDpConfigFactory);
        }

        /// <summary>
        /// The delete command's can-execute always returns false, so function-timer entries cannot
        /// be deleted. The index is formatted into the TimerSetting resource to give DisplayName.
        /// When parent.Model is an IFunctionTimerModel, SetNameProperties returns early, so later
        /// name updates leave this DisplayName as it is.
        /// </summary>
        public ITimerSettingViewModel Create(FunctionTimerViewModel parent, ITimerConfiguration model, int index)
        {

            return new TimerSettingViewModel(
                model, parent.AddCommand, new RelayCommand(_ => { }, _ => false), parent.Model, serviceFactory, createDataPointHost, selectionBuffer, timerConfigurationHostCreator, sceneDpConfigFactory) { DisplayName = string.Format(Resources.Resources.TimerSetting, index) };
        }

        public ITimerSettingViewModel Create(SwitchTimeViewModel parent, ITimerConfiguration model)
        {
            return new TimerSettingViewModel(
                model, parent.AddCommand, parent.DeleteSwitchTimeSettingCommand, parent.Model, serviceFactory, createDataPointHost, selectionBuffer, timerConfigurationHostCreator, sceneDpConfigFactory);
        }

        /// <summary>
        /// Unlike the timer overloads, scene settings get no data point host creator and no timer
        /// configuration host creator.
        /// </summary>
        public ISceneSettingViewModel Create(SceneSetViewModel parent, ISceneSetting model)
        {
            return new SceneSettingViewModel(
                model, parent.AddCommand, parent.DeleteSwitchTimeSettingCommand, parent.Model, serviceFactory, selectionBuffer, repositoryFactory,
                sceneConfigurationRule, sceneDpConfigFactory);
        }
    }
}
