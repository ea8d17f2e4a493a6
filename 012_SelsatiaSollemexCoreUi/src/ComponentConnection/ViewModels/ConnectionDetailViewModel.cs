/*
 * Provides the edit model for one parameter host: its entity and logical names as editable,
 * validated properties, plus its parameters sorted by index. For each name, construction copies
 * the model value, registers an observer that re-copies it when the model changes, and creates a
 * save command. Saving trims the text, writes it back only if it differs from the model, and
 * persists the model through a fresh repository. Every assignment to either name revalidates it
 * and replaces that property's earlier errors. The parameter list is built once from the model and
 * a lazily created localized package model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public class ConnectionDetailViewModel : ValidatableBindableBase, IConnectionDetailViewModel
    {
        private readonly ILocalizationService localizationService;

        private readonly IPropertyValidator propertyValidator;

        private readonly IRepositoryFactory repositoryFactory;

        public ConnectionDetailViewModel(IParameterHostBaseModel model,
            ICombinedParameterViewModelFactory parameterViewModelFactory,
            ILocalizationService localizationService,
            IPropertyValidator propertyValidator,
            IRepositoryFactory repositoryFactory)
        {
            Model = model;
            this.localizationService = localizationService;
            this.propertyValidator = propertyValidator;
            this.repositoryFactory = repositoryFactory;

            // Must run after Model is assigned, because it registers an observer on Model and
            // reads the current name from it; it also assigns the matching save command.
            InitializeObservedModelProperty(
                () => Model.EntityName,
                ignore => { EntityName = Model.EntityName; }, 
                (me, command) => me.SaveEntityNameCommand = command, 
                me => me.CanExecuteChangeName(),
                me => me.ExecuteChangeEntityName());

            InitializeObservedModelProperty(
                () => Model.LogicalName,
                ignore => { LogicalName = Model.LogicalName; }, 
                (me, command) => me.SaveLogicalNameCommand = command, 
                me => me.CanExecuteChangeName(),
                me => me.ExecuteChangeLogicalName());

            // The localized model is passed as a Lazy, so localizationService is only called if
            // the factory reads its Value; the sort then applies to the default collection view,
            // so bound controls without their own view show parameters by Model.Index ascending.
            ParameterList = parameterViewModelFactory.Create(model, GetLocalizedModel());
            if (ParameterList != null)
                CollectionViewSource.GetDefaultView(ParameterList).SortDescriptions.Add(new System.ComponentModel.SortDescription("Model.Index",
                    System.ComponentModel.ListSortDirection.Ascending));
        }

        public IParameterHostBaseModel Model { get; }

        public System.Windows.Input.ICommand SaveEntityNameCommand
        {
            get;
            private set;
        }

        public System.Windows.Input.ICommand SaveLogicalNameCommand
        {
            get;
            private set;
        }

        public string EntityName
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
                // Validation follows Set so the error state matches the value just stored,
                // including the first copy taken from the model during construction.
                ValidateName(() => EntityName, value);
            }
        }

        public string LogicalName
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
                ValidateName(() => LogicalName, value);
            }
        }

        /// <summary>
        /// Evaluated on each read from the feature toggle; this class raises no change notification
        /// for it, so a bound view only sees the value read at binding time unless something else
        /// refreshes it.
        /// </summary>
        public bool LogicalNameReadOnly => !FeatureToggle.Instance["LogicalNameIsEditable"];

        public IEnumerable<IParameterViewModel> ParameterList { get; }

        private Lazy<IPackageParameterHostBaseModel> GetLocalizedModel()
        {
            return new Lazy<IPackageParameterHostBaseModel>(() => this.localizationService.GetPackageHostParameterModel(Model));
        }

        private void ValidateName(System.Linq.Expressions.Expression<Func<string>> property, string value)
        {
            // Clearing first keeps errors from accumulating: a value that passes validation leaves
            // the property with no errors.
            ErrorsContainer.ClearErrors(property);

            if (!propertyValidator.Validate(new List<string>(), value))
            {
                // The same empty-name message is used for both name properties, whichever
                // validator rule rejected the value.
                ErrorsContainer.SetErrors(property, new[] { Resources.Resources.DoorCommunicationSystemConnectionNameEmptyMessage });
            }
        }

        /// <summary>
        /// Saving is always allowed, even while a name currently has validation errors.
        /// </summary>
        private bool CanExecuteChangeName()
        {
            return true;
        }

        /// <summary>
        /// Shared by both save commands: the trim goes through the property setter, so it
        /// revalidates; nothing is written when Model is null or the trimmed value equals the
        /// model's value. A repository is created per save and disposed right after UpdateAndSave.
        /// </summary>
        private void ExecuteChangeName(Action<IConnectionDetailViewModel> trimProperty, Func<IConnectionDetailViewModel, IParameterHostBaseModel, bool> canUpdateModel, Action<IConnectionDetailViewModel, IParameterHostBaseModel> updateModel)
        {
            trimProperty(this);
            
            if ((Model != null) && canUpdateModel(this, Model))
            {
                updateModel(this, Model);
                using (IRepository repository = this.repositoryFactory.CreateRepository())
                {
                    repository.UpdateAndSave(Model);
                }
            }
        }
        
        private void ExecuteChangeEntityName()
        {
            // For example, "  Door A " is trimmed to "Door A"; if the model already holds "Door
            // A", the comparison is false and no save happens.
            ExecuteChangeName(me => me.EntityName = me.EntityName.Trim(), 
                (me, model) => !model.EntityName.Equals(me.EntityName),
                (me,model) => model.EntityName = me.EntityName);
        }

        private void ExecuteChangeLogicalName()
        {
            ExecuteChangeName(me => me.LogicalName = me.LogicalName.Trim(),
                (me, model) => !model.LogicalName.Equals(me.LogicalName),
                (me, model) => model.LogicalName = me.LogicalName);
        }

        /// <summary>
        /// Initializes the property with the given name and register to changes of model property with this name.
        /// </summary>
        /// <param name="observervedProperty">observed property</param>
        /// <param name="updateAction">update action</param>
        /// <param name="setCommand">command setter</param>
        /// <param name="canPerfom">command can perform predicate</param>
        /// <param name="perform">command execution</param>
        private void InitializeObservedModelProperty(
            System.Linq.Expressions.Expression<Func<object>> observervedProperty, 
            Action<IParameterHostBaseModel> updateAction,
            Action<ConnectionDetailViewModel, System.Windows.Input.ICommand> setCommand,
            Func<ConnectionDetailViewModel, bool> canPerfom,
            Action<ConnectionDetailViewModel> perform)
        {
            // The observer calls updateAction whenever the observed property on Model changes,
            // keeping the view-model copy in sync.
            PropertyObserverFactory
                .CreateStatic(Model, observervedProperty, updateAction, false)
                .Register(this);

            setCommand(this, new RelayCommand(ignored => perform(this), ignored => canPerfom(this)));

            // Copies the current model value immediately, rather than waiting for a change
            // notification.
            updateAction(Model);
        }
    }
}
