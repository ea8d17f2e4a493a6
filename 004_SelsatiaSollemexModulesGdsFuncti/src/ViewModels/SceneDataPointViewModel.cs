/*
 * Presents one data point value inside a scene. It loads the data point model from the repository
 * cache by the reference's EntityId. It then builds a localization view model and a typed value
 * view model. The value view model is rebuilt whenever the data point's ValueTypeUrn changes.
 * Saving persists the parent channel rather than the value reference, so the value is stored
 * through its parent. The full qualified name is computed lazily and replaced whenever the name
 * factory reports an update.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Functions;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Extensions;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class SceneDataPointViewModel : NotifyBindableBase, ISceneDataPointViewModel
    {
        private readonly IChannelModel parent;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Not readonly because the name update callback swaps in a new Lazy holding the updated
        /// name.
        /// </summary>
        private Lazy<string> dataPointName;

        public SceneDataPointViewModel(
            IDataPointReferenceWithValue valueModel,
            IChannelModel parent,
            IRepositoryFactory repositoryFactory,
            IDataPointValueViewModelFactory valueViewModelFactory,
            IFullQualifiedNameFactory fullQualifiedNameFactory,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator)
        {
            DataPointValueModel = valueModel;
            this.parent = parent;
            this.repositoryFactory = repositoryFactory;

            // The command parameter is ignored. Execution always saves the whole parent.
            SaveCommand = new RelayCommand(ModifyDataPointValueExecute, false);
            // Reset is enabled only while the value is non-empty.
            ResetCommand = new RelayCommand(ResetDataPointValue, o => !string.IsNullOrEmpty(DataPointValueModel.Value), false);
            using (var repository = repositoryFactory.CreateRepository())
            {
                // The repository is used only for this cached lookup and is disposed right after
                // it.
                DataPointModel = repository.GetCachedModelById<IDataPointModel>(valueModel.EntityId);
            }

            DataPointLocalization = dataPointLocalizationViewModelCreator(DataPointModel);

            // The factory receives this instance, so DataPointModel and DataPointLocalization must
            // already be set by this point.
            Value = valueViewModelFactory.Create(this);

            PropertyObserverFactory.CreateStatic(DataPointModel, () => DataPointModel.ValueTypeUrn, _ => Value = valueViewModelFactory.Create(this)).Register(this);

            // Sub-device entities are skipped when the name chain is built, so they do not appear
            // in DataPointName.
            dataPointName = fullQualifiedNameFactory.StartOn(DataPointModel)
                .Skip(entity => entity is ISubDeviceModel)
                .OnUpdateSetProperty(fullQualifiedName => dataPointName = new Lazy<string>(() => fullQualifiedName))
                .Register(this)
                .CreateLazy();
        }

        public ICommand SaveCommand { get; }

        public ICommand ResetCommand { get; }

        public IDataPointLocalizationViewModel DataPointLocalization { get; }

        public IDataPointReferenceWithValue DataPointValueModel { get; }

        public ITypedRepresentationViewModel Value
        {
            get => Get<ITypedRepresentationViewModel>();

            private set => Set(value);
        }

        public string DataPointName => dataPointName.Value;

        public IDataPointModel DataPointModel { get; private set; }

        /// <summary>
        /// For example, a name "A.B" with type name "Bool" gives "A.B | Bool".
        /// </summary>
        public string Tooltip => DataPointName + " | " + DataPointLocalization.TypeName;

        private void ModifyDataPointValueExecute(object obj)
        {
            // Without a parent there is nothing to persist, so any edited value stays only in
            // memory.
            if (parent == null)
            {
                return;
            }

            using (var repository = repositoryFactory.CreateRepository())
            {
                repository.UpdateAndSave(parent);
            }
        }

        private void ResetDataPointValue(object obj)
        {
            DataPointValueModel.Value = string.Empty;
            // Passes the name of the Value property as the parameter. ModifyDataPointValueExecute
            // ignores it and saves the parent.
            SaveCommand.Execute(PropertyNameResolver.GetPropertyName(() => DataPointValueModel.Value));
        }
    }
}
