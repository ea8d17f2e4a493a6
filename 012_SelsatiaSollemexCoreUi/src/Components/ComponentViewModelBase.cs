#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

#endregion

namespace Selsatia.Sollemex.Core.Ui.Components
{
    /// <summary>
    /// Base Viewmodel for Components
    /// </summary>
    public class ComponentViewModelBase<TModel, TChannelModel> : ValidatableBindableBase, IComponentViewModelBase<TModel, TChannelModel>
        where TModel : class, IComponentModel where TChannelModel : class, IChannelModel
    {
        #region Constructor
        
        /// <summary>
        /// Commands are created before Name and HardwareId are set, because those setters run
        /// validation that the commands' can-execute checks read.
        /// </summary>
        public ComponentViewModelBase(TModel model, TChannelModel channelModel, IComponentService componentService, IChannelService channelService, IPropertyObserverFactory propertyObserverFactory)
        {
            Model = model;
            ChannelModel = channelModel;
            this.SymbiontCollection = new WeakEventListenerCollection();
            this.SaveNameCommand = new RelayCommand(this.ExecuteChangeName, this.CanExecuteChangeName);
            this.SaveHardwareIdCommand = new RelayCommand(this.ExecuteChangeHardwareId, this.CanExecuteChangeHardwareId);

            ComponentService = componentService;
            ChannelService = channelService;
            
            // Initial values come from the model, and setting them through the properties
            // validates them at once; an empty model name therefore starts with an error.
            Name = Model.EntityName;

            HardwareId = Model.HardwareId;

            // Keeps Name in step when the model's EntityName changes elsewhere; this also
            // overwrites any unsaved edit.
            propertyObserverFactory.Create(Model, () => Model.EntityName, action =>
                                                                              {
                                                                                  Name = Model.EntityName;
                                                                              }).Register(this);
            // Same for HardwareId: a model change replaces the edited value and revalidates it.
            propertyObserverFactory.Create(Model, () => Model.HardwareId, action =>
            {
                HardwareId = Model.HardwareId;
            }).Register(this);

            // Id reads straight from the model, so notifying once here is enough for bindings.
            RaisePropertyChanged(() => Id);
        }
        
        #endregion Constructor

        #region IComponentViewModelBase<> Members

        public WeakEventListenerCollection SymbiontCollection { get; private set; }

        /// <summary>
        /// Changes Name Command, can be used to write name to device
        /// </summary>
        public ICommand SaveNameCommand { get; private set; }
        
        /// <summary>
        /// Changes HardwareId Command, can be used to write HardwareId to device
        /// </summary>
        public ICommand SaveHardwareIdCommand { get; private set; }
        
        #endregion IComponentViewModelBase<> Members

        #region Properties

        /// <summary>
        /// Gets the Component Service.
        /// </summary>
        /// <value>
        /// The Component Service.
        /// </value>
        public IComponentService ComponentService { get; private set; }

        /// <summary>
        /// Gets the Channel Service.
        /// </summary>
        /// <value>
        /// The channel Service.
        /// </value>
        public IChannelService ChannelService { get; set; }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public TModel Model { get; private set; }

        /// <summary>
        /// Gets/sets the Channel model
        /// </summary>
        public TChannelModel ChannelModel { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return Get<string>();
            }
            set
            {
                // The value is stored first because validation reads the property, not the
                // argument.
                this.Set<string>(value);
                ValidateEntityName(value);
                this.RaisePropertyChanged(() => this.Name);
            }
        }

        /// <summary>
        /// Gets the type of the ui.
        /// </summary>
        /// <value>
        /// The type of the ui.
        /// </value>
        public UiTypeEnum ComponentType
        {
            get
            {
                return Model.UiType;
            }
        }

        /// <summary>
        /// Gets or sets the hardware id.
        /// </summary>
        /// <value>
        /// The hardware id.
        /// </value>
        public string HardwareId
        {
            get
            {
                return Get<string>();
            }
            set
            {
                this.Set<string>(value);
                // Validation runs on every set, including the updates pushed from the model
                // observer.
                ValidateHardwareId(value);                
                this.RaisePropertyChanged(() => this.HardwareId);
            }
        }

        public IIdObject Id
        {
            get
            {
                return Model.Id;
            }
        }

        #endregion Properties

        #region Methods

        public void Dispose()
        {
            // Releases the weak listeners held in SymbiontCollection; the property observers are
            // registered on this instance and are not released here.
            this.SymbiontCollection.Dispose();
        }

        /// <summary>
        /// Validates the name of the entity.
        /// </summary>
        protected void ValidateEntityName(string newName)
        {
            // Errors are cleared and then set again, so a name that becomes valid leaves no stale
            // error. Null, empty or whitespace-only names count as invalid.
            IList<string> errors = new List<string>();

            this.ErrorsContainer.ClearErrors(() => this.Name);
            if (String.IsNullOrWhiteSpace(this.Name))
                errors.Add(Resources.Resources.NameEmpty);
            this.ErrorsContainer.SetErrors(() => this.Name, errors);
        }

        /// <summary>
        /// Validates the hardware id.
        /// </summary>
        protected void ValidateHardwareId(string newHardwareId)
        {
            // Same clear-then-set pattern; null, empty or whitespace-only hardware ids count as
            // invalid.
            IList<string> errors = new List<string>();

            this.ErrorsContainer.ClearErrors(() => this.HardwareId);
            if (string.IsNullOrWhiteSpace(this.HardwareId))
                errors.Add(Resources.Resources.ValueInvalid);
            this.ErrorsContainer.SetErrors(() => this.HardwareId, errors);
        }

        /// <summary>
        /// Change HardwareId
        /// </summary>
        private void ExecuteChangeHardwareId(object obj)
        {
            // The update is only sent when the value differs, so saving an unchanged id makes no
            // service call.
            if (this.Model.HardwareId != this.HardwareId)
            {
                this.Model.HardwareId = this.HardwareId;
                this.ComponentService.Update((IComponentModel)this.Model);
                this.RaisePropertyChanged(() => this.HardwareId);
            }
        }
        
        /// <summary>
        /// Determines whether this instance [can execute change HardwareId].
        /// </summary>
        private bool CanExecuteChangeHardwareId(object obj)
        {
            // The command is enabled only while HardwareId has no validation errors.
            return !this.ErrorsContainer.GetErrors(() => this.HardwareId).Any();
        }
        
        /// <summary>
        /// Determines whether this instance [can execute change name].
        /// </summary>
        private bool CanExecuteChangeName(object obj)
        {
            return !this.ErrorsContainer.GetErrors(() => this.Name).Any();
        }

        /// <summary>
        /// Execute change name
        /// </summary>
        private void ExecuteChangeName(object obj)
        {
            // A null EntityName on the model counts as different from a typed name. The comparison
            // is ordinal and case-sensitive, so a change of case alone still saves.
            if (!string.Equals(this.Model.EntityName, Name))
            {
                this.Model.EntityName = Name;
                // The name is copied to the channel model as well, so both are passed together to
                // UpdateEntityName.
                this.ChannelModel.EntityName = Name;
                ComponentService.UpdateEntityName((IComponentModel) Model, (IChannelModel) this.ChannelModel);
                this.RaisePropertyChanged(() => this.Name);
            }
        }

        #endregion Methods
    }
}
