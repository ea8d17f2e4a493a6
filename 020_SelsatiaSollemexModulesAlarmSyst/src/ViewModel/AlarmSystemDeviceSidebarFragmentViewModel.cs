/*
 * Loads a physical device by id, takes its first sub-device when that is an alarm-system
 * sub-device, and exposes that sub-device's hardware ID for editing along with a paired flag
 * derived from the device's DeviceId. Property observers copy later model changes into HardwareId
 * and IsPaired. The save command copies a valid HardwareId back into the model and persists it
 * through a short-lived repository under a change-log key. The constructor must call LoadModel
 * first, because both update methods do nothing while the models are still null.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Extensions;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using System.Linq;
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public class AlarmSystemDeviceSidebarFragmentViewModel : ValidatableBindableBase, IAlarmSystemDeviceSidebarFragmentViewModel
    {
        /// <summary>
        /// Load and save each open their own repository and dispose it when done.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Stays null when no id is given or the first sub-device is not an alarm-system one; Model
        /// is then null and the save command is disabled.
        /// </summary>
        private IAlarmSystemSubDeviceModel model;
        private IPhysicalDeviceModel physicalDeviceModel;

        public AlarmSystemDeviceSidebarFragmentViewModel(IRepositoryFactory repositoryFactory, IIdObject physicalDeviceModelId)
        {
            this.repositoryFactory = repositoryFactory;

            // The save is allowed only while a model is loaded and HardwareId has no validation errors, so a blank or
            // whitespace ID cannot be saved through this command.
            SaveHardwareIdCommand = new RelayCommand(
                _ => Save("ChangeLogUpdateHardwareId", new LocalizationElement(Model.EntityName, false)),
                _ => Model != null && !GetErrors(() => HardwareId).Any());
            
            // ValidateHardwareId runs last and explicitly, because when Model is null the
            // HardwareId setter is never called, and the empty ID still has to be marked invalid.
            LoadModel(physicalDeviceModelId);
            UpdateHardwareIdProperty();
            UpdateIsPairedProperty();
            ValidateHardwareId();
        }
        
        public bool IsPaired
        {
            get => Get<bool>();
            set
            {
                Set(value);
                RaisePropertyChanged();
            }
        }

        public string HardwareId
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Validation runs before the change notification, so anything reading the errors
                // on that notification sees the new value's state.
                ValidateHardwareId();
                RaisePropertyChanged();
            }
        }

        public IAlarmSystemSubDeviceModel Model => model;

        public ICommand SaveHardwareIdCommand { get; }

        private void LoadModel(IIdObject physicalDeviceModelId)
        {
            if (physicalDeviceModelId != null)
            {
                using (var repository = repositoryFactory.CreateRepository())
                {
                    physicalDeviceModel = repository.GetById<IPhysicalDeviceModel>(physicalDeviceModelId);
                    // Only the first child sub-device is considered; with no children
                    // FirstOrDefault gives null, the pattern match fails and model stays null.
                    var subDeviceModel = repository.GetChildCollection<ISubDeviceModel>(physicalDeviceModel, QualifiedName.SubDevices).FirstOrDefault();
                    if (subDeviceModel is IAlarmSystemSubDeviceModel alarmSystemSubDeviceModel)
                    {
                        model = alarmSystemSubDeviceModel;
                        // These observers keep HardwareId and IsPaired in step when the model or
                        // the device changes elsewhere after loading.
                        PropertyObserverFactory.CreateStatic(Model, () => Model.HardwareId, _ => UpdateHardwareIdProperty()).Register(this);
                        PropertyObserverFactory.CreateStatic(physicalDeviceModel, () => physicalDeviceModel.DeviceId, _ => UpdateIsPairedProperty()).Register(this);
                    }
                }
            }
        }

        private void Save(string changeLogKey, params LocalizationElement[] localizationElements)
        {
            // An invalid HardwareId leaves the model's value untouched, but Update and SaveChanges
            // still run.
            if (!GetErrors(() => HardwareId).Any())
            {
                Model.HardwareId = HardwareId;
            }

            using (var repository = repositoryFactory.CreateRepository())
            {
                repository.Update(Model);
                repository.SaveChanges(changeLogKey, localizationElements);
            }
        }

        private void UpdateHardwareIdProperty()
        {
            if (Model != null)
            {
                HardwareId = Model.HardwareId;
            }
        }

        private void UpdateIsPairedProperty()
        {
            if (physicalDeviceModel != null)
            {
                // A DeviceId of null or "" gives false, and "abc" gives true.
                IsPaired = !string.IsNullOrEmpty(physicalDeviceModel.DeviceId);
            }
        }

        private void ValidateHardwareId()
        {
            ErrorsContainer.ClearErrors(() => HardwareId);
            // A whitespace-only value such as "  " counts as blank and gets the ValueInvalid
            // error.
            if (string.IsNullOrWhiteSpace(HardwareId))
            {
                ErrorsContainer.SetErrors(() => HardwareId, new[] { Selsatia.Sollemex.Resources.Resources.ValueInvalid });
            }
        }
    }
}
