/*
 * Builds a SceneDataPointConfigurationViewModel for one scene data point configuration. It holds
 * the shared dependencies that every created view model receives and adds the optional save and
 * reset commands given per call.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.SceneDataPointConfiguration;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class SceneDataPointConfigurationViewModelFactory
    {
        private readonly ISceneDpConfigValuesViewModelFactory valuesViewModelFactory;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Stored as a creator and invoked once in each Create call, so each view model gets
        /// whatever name factory the creator returns at that time.
        /// </summary>
        private readonly Func<IFullQualifiedNameFactory> fullQualifiedNameFactoryCreator;
        private readonly Func<IDataPointModel, IDataPointLocalizationViewModel> createDataPointLocalizationViewModel;

        public SceneDataPointConfigurationViewModelFactory(ISceneDpConfigValuesViewModelFactory valuesViewModelFactory,
            IRepositoryFactory repositoryFactory, Func<IFullQualifiedNameFactory> fullQualifiedNameFactoryCreator, Func<IDataPointModel, IDataPointLocalizationViewModel> createDataPointLocalizationViewModel)
        {
            this.valuesViewModelFactory = valuesViewModelFactory;
            this.repositoryFactory = repositoryFactory;
            this.fullQualifiedNameFactoryCreator = fullQualifiedNameFactoryCreator;
            this.createDataPointLocalizationViewModel = createDataPointLocalizationViewModel;
        }

        /// <summary>
        /// When saveCommand and resetCommand are omitted, they are passed on as null.
        /// </summary>
        public SceneDataPointConfigurationViewModel Create(ISceneDataPointConfiguration sceneDataPointConfiguration, ICommand saveCommand = null, ICommand resetCommand = null)
            => new SceneDataPointConfigurationViewModel(sceneDataPointConfiguration, valuesViewModelFactory,
                saveCommand, resetCommand, repositoryFactory, fullQualifiedNameFactoryCreator(), createDataPointLocalizationViewModel);
    }
}
