/*
 * Presents one data point's scene configuration for editing. The constructor looks up the data
 * point named by the model's ParentEntityId in the repository cache, and when it is found, builds
 * its localization, its full display name and type-dependent Value and ExitValue editors. Delay
 * and ExitDelay editors are built once from the model alone. Observers on the data point's value
 * type and subtype URNs rebuild the value editors when either changes, and the reset command
 * clears the model's values and then runs the save command.
 */
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Functions;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
using System.Linq.Expressions;
using System;
using Helper = Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.SceneDataPointConfiguration

{
    public class SceneDataPointConfigurationViewModel : NotifyBindableBase, ISceneDataPointConfigurationViewModel

    {
        private readonly ICommand saveCommand;
        /// <summary>
        /// Lazy so the full name is resolved on first read; each update from the name factory swaps
        /// in a Lazy that simply returns the new name.
        /// </summary>
        private System.Lazy<string> dataPointName;

        public SceneDataPointConfigurationViewModel(ISceneDataPointConfiguration model, ISceneDpConfigValuesViewModelFactory valueValuesViewModelFactory, ICommand saveCommand, ICommand resetCommand, IRepositoryFactory repositoryFactory, IFullQualifiedNameFactory fullQualifiedNameFactory, Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator)

        {
            // The repository serves only the cached lookup below and is disposed when the
            // constructor finishes.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                this.saveCommand = saveCommand;
                Model = model;

                Delay = valueValuesViewModelFactory.CreateDelay(Model, saveCommand, resetCommand);

                ExitDelay = valueValuesViewModelFactory.CreateExitDelay(Model, saveCommand, resetCommand);

                // Reset is available only while Model.Enabled is true.
                ResetCommand = new RelayCommand(ResetValues, c => Model.Enabled);

                IDataPointModel realDataPoint = repository.GetCachedModelById<IDataPointModel>(model.ParentEntityId);

                if (realDataPoint != null)
                {
                    DataPointLocalization = dataPointLocalizationViewModelCreator(realDataPoint);

                    AssignValues(valueValuesViewModelFactory, resetCommand, realDataPoint);

                    // A change to either URN re-runs AssignValues with the data point, which
                    // rebuilds the editors only if the stored type or subtype actually differs.
                    Helper.PropertyObserverFactory.CreateStatic(realDataPoint, () => realDataPoint.ValueTypeUrn, dataPoint => AssignValues(valueValuesViewModelFactory, resetCommand, dataPoint)).Register(this);

                    Helper.PropertyObserverFactory.CreateStatic(realDataPoint, () => realDataPoint.ValueSubtypeUrn, dataPoint => AssignValues(valueValuesViewModelFactory, resetCommand, dataPoint)).Register(this);

                    // Entities that are sub-devices are skipped when the full qualified name is
                    // built.
                    dataPointName = fullQualifiedNameFactory.StartOn(realDataPoint)
                                                            .Skip(entity => entity is ISubDeviceModel)
                                                            .OnUpdateSetProperty(fullQualifiedName => dataPointName = new Lazy<string>(() => fullQualifiedName))
                                                            .Register(this)
                                                            .CreateLazy();
                }
            }
        }

        public string DataPointName => dataPointName.Value;

        public IDataPointLocalizationViewModel DataPointLocalization { get; }

        public string DataPointValueTypeUrn

        {
            get => Get<string>();
            private set => Set(value);
        }

        public string DataPointValueSubTypeUrn

        {
            get => Get<string>();
            private set => Set(value);
        }

        public ISceneDataPointConfiguration Model { get; }

        public ITypedRepresentationViewModel Value

        {
            get => Get<ITypedRepresentationViewModel>();
            set => Set(value);
        }

        public ITypedRepresentationViewModel Delay { get; set; }

        public ITypedRepresentationViewModel ExitValue

        {
            get => Get<ITypedRepresentationViewModel>();
            set => Set(value);
        }

        public ITypedRepresentationViewModel ExitDelay { get; set; }

        public ICommand ResetCommand { get; }

        /// <summary>
        /// Clears all four configured strings to empty, then executes the save command, when one
        /// was given, with the name of the Enabled property as its parameter.
        /// </summary>
        private void ResetValues(object parameter)

        {
            Model.Value = string.Empty;
            Model.ExitValue = string.Empty;
            Model.Delay = string.Empty;
            Model.ExitDelay = string.Empty;
            saveCommand?.Execute(Helper.PropertyNameResolver.GetPropertyName(() => Model.Enabled));
        }

        /// <summary>
        /// Compares the stored URNs with the data point's and rebuilds both editors when the type
        /// or the subtype differs. For example, a subtype change under an unchanged type still
        /// replaces Value and ExitValue, while a notification that leaves both URNs unchanged keeps
        /// the existing editors. The factory receives only the type URN plus the data point itself.
        /// </summary>
        private void AssignValues(ISceneDpConfigValuesViewModelFactory valueValuesViewModelFactory, ICommand resetCommand, IDataPointModel dataPoint)

        {
            if (DataPointValueTypeUrn != dataPoint.ValueTypeUrn || DataPointValueSubTypeUrn != dataPoint.ValueSubtypeUrn)
            {
                DataPointValueTypeUrn = dataPoint.ValueTypeUrn;
                DataPointValueSubTypeUrn = dataPoint.ValueSubtypeUrn;
                Value = valueValuesViewModelFactory.CreateValue(Model, dataPoint.ValueTypeUrn, saveCommand, resetCommand, dataPoint);
                ExitValue = valueValuesViewModelFactory.CreateExitValue(Model, dataPoint.ValueTypeUrn, saveCommand, resetCommand, dataPoint);
            }
        }
    }
}
