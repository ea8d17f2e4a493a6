/*
 * Base view model for editing one alarm-system channel. It copies the channel model's entity name,
 * logical name and enabled state into bindable properties and keeps them in step through property
 * observers on the model. It also follows the hardware id of the host that owns the channel. The
 * host is looked up once from the channel service in the constructor. It is used both for the
 * hardware id and for name validation, where the edited name is checked against the other channels
 * of the same host. Subclasses supply the update and change-event command logic, the event list
 * and the group name.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
    using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.FeatureToggles;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Prism.Commands;

    public abstract class IoConfigDetailsViewModelBase<TModel> : ValidatableBindableBase where TModel : class, IChannelModel
    {
        /// <summary>
        /// Backing field for Name; the constructor writes it directly, so the initial model name is
        /// shown without being validated.
        /// </summary>
        private string name;
        private readonly IChannelService channelService;
        private readonly IPropertyValidator nameValidator;
        /// <summary>
        /// Host of the channel, resolved once in the constructor; being readonly, it stays the host
        /// found at construction for validation and hardware id lookups.
        /// </summary>
        private readonly IServiceObject channelHost;

        protected IoConfigDetailsViewModelBase(TModel model,IChannelService channelService, IPropertyValidator nameValidator)
        {
            this.Model = model;
            this.channelService = channelService;
            this.nameValidator = nameValidator;
            // Must run before the observers and UpdateHardwareIdProperty below, which all read the
            // host.
            this.channelHost = this.channelService.GetHostofChannel(this.Model);

            this.name = model.EntityName;
            this.LogicalName = model.LogicalName;
            this.Enabled = model.Enabled;

            // Whether the update command can run is left to the derived class through
            // CanExecuteUpdateCommand.
            this.UpdateCommand = new RelayCommand(this.ExecuteUpdateCommand, this.CanExecuteUpdateCommand);

            this.ChangeEventCommand = new RelayCommand(this.ExecuteChangeEventCommand);

            //// create observer for model changes

            //// ... update entiy name... applies to all models
            PropertyObserverFactory.CreateStatic(
                this.Model,
                () => this.Model.EntityName,
                ignore =>
                    {
                        // Re-reads the name from the model; going through the Name setter also
                        // revalidates it.
                        this.UpdateEntityNameProperty();
                    }, false)
                .Register(this);


            //// ... update logical name... applies to all models
            PropertyObserverFactory.CreateStatic(
                this.Model,
                () => this.Model.LogicalName,
                ignore =>
                {
                    this.UpdateLogicalNameProperty();
                }, false)
                .Register(this);

            //// ... update enabled state... applies to all models
            PropertyObserverFactory.CreateStatic(
                this.Model,
                () => this.Model.Enabled,
                ignore =>
                {
                    // Besides copying Enabled, this refreshes ShowIcon2, which reads the model
                    // directly.
                    this.UpdateEnabledProperty();
                }, false)
                .Register(this);


            //// ... update hardwareId... 
            //// ... applies only to subdevicemodels and alarmcomponentmodel "hosted" by a subdevice
            IAlarmSystemSubDeviceModel hostedSubdeviceModel = this.channelHost as IAlarmSystemSubDeviceModel;
            // Only hosts of this kind or of the component kind below have a hardware id. For any
            // other host no observer is attached and HardwareId stays null.
            if (hostedSubdeviceModel != null)
            {
                PropertyObserverFactory.CreateStatic(
                    hostedSubdeviceModel,
                    () => hostedSubdeviceModel.HardwareId,
                    ignore =>
                    {
                        this.UpdateHardwareIdProperty();
                    }, false)
                    .Register(this);
            }

            // Checked independently of the sub-device case, so a host implementing both interfaces
            // gets two observers.
            IAlarmComponentModel componentHostModel = this.channelHost as IAlarmComponentModel;
            if (componentHostModel != null)
            {
                PropertyObserverFactory.CreateStatic(
                    componentHostModel,
                    () => componentHostModel.HardwareId,
                    ignore =>
                    {
                        this.UpdateHardwareIdProperty();
                    }, false)
                    .Register(this);
            }

            // Both flags are fixed at construction and are opposites: a
            // WirelessTechnicalContactChannelModel hides the contact name and makes the channel
            // name editable, and every other model does the reverse.
            this.DisplayContactName = this.EvaluateDispalyContactName();
            this.EditableChannelName = this.EvaluateEditableChannelName();

            // Sets the initial HardwareId from the host.
            this.UpdateHardwareIdProperty();
        }

        public ICommand ChangeEventCommand { get; }
        public IoContactType ContactType
        {
            get => this.Get<IoContactType>();
            set => this.Set(value);
        }

        public bool Enabled
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Empty for models that do not implement IChannelContactNameAware.
        /// </summary>
        public string ContactName
        {
            get
            {
                var contactNameAware = this.Model as IChannelContactNameAware;
                if (contactNameAware == null)
                {
                    return string.Empty;
                }

                return contactNameAware.ContactName;
            }
        }

        public bool DisplayContactName { get; }
        public bool EditableChannelName { get; }

        public string HardwareId { get; private set; }

        public IEnumerable<IAlarmEventViewModel> Events { get; protected set; }

        /// <summary>
        /// Set by derived classes; IoConfigListItemViewModel groups its channel list by this
        /// property.
        /// </summary>
        public string GroupName { get; protected set; }

        public IIdObject Id => this.Model.Id;

        public TModel Model { get; }

        /// <summary>
        /// Every assignment, whether from the view or from UpdateEntityNameProperty, validates the
        /// new value before the change notification is raised.
        /// </summary>
        public string Name
        {
            get => this.name;
            set
            {
                this.name = value;
                this.ValidateEntityName(value);
                this.RaisePropertyChanged(nameof(this.Name));
            }
        }



        public string LogicalName
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Evaluated on each read, so it reflects the LogicalNameIsEditable toggle at that moment:
        /// toggle on gives false, toggle off gives true.
        /// </summary>
        public bool LogicalNameReadOnly
        {
            get
            {
                if (FeatureToggle.Instance["LogicalNameIsEditable"])
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Reads the model rather than Name, so it changes only when the model's EntityName
        /// changes, not while an edited name is pending.
        /// </summary>
        public string DisplayName => this.Model.EntityName;

        /// <summary>
        /// Follows the model's Enabled flag, not the Enabled property of this view model.
        /// </summary>
        public bool ShowIcon2 => this.Model.Enabled;
        public string Icon2ResourceKey => "SelsatiaIconGeneralChecked";
        public ICommand UpdateCommand { get; }

        protected IChannelService ChannelService => this.channelService;

        protected abstract bool CanExecuteUpdateCommand(object obj);
        protected abstract void ExecuteChangeEventCommand(object obj);
        protected abstract void ExecuteUpdateCommand(object obj);

        /// <summary>
        /// Collects every failing rule, so a blank name that the validator also rejects gets both
        /// NameEmpty and NotUnique. Uniqueness is judged by nameValidator against the entity names
        /// of all other channels of the same host, as returned by the channel service. An empty
        /// list leaves Name without errors.
        /// </summary>
        protected void ValidateEntityName(string value)
        {
            this.ErrorsContainer.ClearErrors(() => this.Name);

            IList<string> list = new List<string>();
            if (string.IsNullOrWhiteSpace(value))
            {
                list.Add(Resources.NameEmpty);
            }

            if (!this.nameValidator.Validate(this.channelService.AllOtherChannels(this.channelHost, this.Model).Select(c => c.EntityName), value))
            {
                list.Add(Resources.NotUnique);
            }

            this.ErrorsContainer.SetErrors(() => this.Name, list);
        }

        private void UpdateEntityNameProperty()
        {
            this.ErrorsContainer.ClearErrors(() => this.Name);
            // Assigning through the setter replaces the cleared errors with a fresh validation of
            // the model's name.
            this.Name = this.Model.EntityName;
            this.RaisePropertyChanged(() => this.DisplayName);
        }

        private void UpdateLogicalNameProperty()
        {
            this.ErrorsContainer.ClearErrors(() => this.LogicalName);
            this.LogicalName = this.Model.LogicalName;
        }

        private void UpdateEnabledProperty()
        {
            this.Enabled = this.Model.Enabled;
            this.RaisePropertyChanged(() => this.ShowIcon2);
        }

        /// <summary>
        /// If the host implements both interfaces, the component value wins because it is assigned
        /// last. If it implements neither, HardwareId keeps its previous value and the notification
        /// is still raised.
        /// </summary>
        private void UpdateHardwareIdProperty()
        {
            this.ErrorsContainer.ClearErrors(() => this.HardwareId);

            var hostSubDeviceModel = this.channelHost as IAlarmSystemSubDeviceModel;
            if (hostSubDeviceModel != null)
            {
                this.HardwareId = hostSubDeviceModel.HardwareId;
            }

            var hostComponentModel = this.channelHost as IAlarmComponentModel;
            if (hostComponentModel != null)
            {
                this.HardwareId = hostComponentModel.HardwareId;
            }

            this.RaisePropertyChanged(() => this.HardwareId);
        }

        private bool EvaluateDispalyContactName()
        {
            return !(this.Model is WirelessTechnicalContactChannelModel);
        }

        private bool EvaluateEditableChannelName()
        {
            return this.Model is WirelessTechnicalContactChannelModel;
        }
    }
}
