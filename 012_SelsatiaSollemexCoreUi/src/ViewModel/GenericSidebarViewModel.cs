/*
 * Base for sidebars that edit an entity model's name and, depending on feature toggles and the
 * model's type, its logical name and icon. Each editable value is copied from the model at
 * construction and kept in step by a property observer. Each also has a save command that is
 * enabled only while the local value differs from the model and has no validation error. Renaming
 * goes through a handler built by the injected factory from the error container, the model, the
 * Name property name and the subclass's AdditionalChangeNameAction. Logical name and icon changes
 * are set on the model and saved through a repository created for that save.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public abstract class GenericSidebarViewModel<TModel> : ValidatableBindableBase, IGenericSidebarViewModel<TModel>
        where TModel : class, IEntityModel, IGdsObject
    {
        #region Dependencies

        private readonly IVisualizationElementsCollection visualizationElementsCollection;

        #endregion

        #region Private Fields

        private readonly IGenericRenameEntityHandler genericRenameEntityHandler;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GenericSidebarViewModel<TModel>));

        #endregion

        protected GenericSidebarViewModel(
            TModel model,
            IPropertyValidator nameValidator,
            IRepositoryFactory repositoryFactory,
            ILocalizationService localizationService,
            IVisualizationElementsCollection visualizationElementsCollection,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator)
        {
            this.Model = model;
            this.NameValidator = nameValidator;
            this.RepositoryFactory = repositoryFactory;
            this.LocalizationService = localizationService;
            this.visualizationElementsCollection = visualizationElementsCollection;

            // Must come before ObserveEntityName, because that call sets Name and the Name setter
            // validates through this handler. Since ValidateEntityName is virtual and runs here, a
            // subclass override executes before the subclass constructor body.
            this.genericRenameEntityHandler = genericRenameEntityHandlerCreator(this.ErrorsContainer, this.Model, nameof(this.Name), this.AdditionalChangeNameAction);

            this.ObserveEntityName();
            this.SaveNameCommand = new RelayCommand(
                ignored => this.ExecuteChangeName(),
                ignored => this.CanExecuteChangeName(),
                false);

            // The toggle is inverted here: the logical name is read-only unless
            // "LogicalNameIsEditable" is on.
            this.LogicalNameReadOnly = !FeatureToggle.Instance["LogicalNameIsEditable"];

            // When this toggle is off, LogicalName is never loaded or observed and
            // SaveLogicalNameCommand stays null.
            this.ShowLogicalName = FeatureToggle.Instance["HideInRelease"];
            if (this.ShowLogicalName)
            {
                this.ObserveLogicalName();
                this.SaveLogicalNameCommand = new RelayCommand(
                    ignored => this.ExecuteChangeLogicalName(),
                    ignored => this.CanExecuteChangeLogicalName(),
                    false);
            }

            // Icon support depends only on the model's runtime type. For other models,
            // SaveIconCommand stays null unless a subclass sets it through the protected setter.
            this.ShowIconSelection = (model as IVisualizationElementHostModel) != null
                ? Visibility.Visible
                : Visibility.Collapsed;
            
            if (this.ShowIconSelection == Visibility.Visible)
            {
                this.ObserveSelectedIcon();
                this.SaveIconCommand = new RelayCommand(
                    ignored => this.ExecuteChangeIcon(),
                    ignored => this.CanExecuteChangeIcon(),
                    false);
            
                // Loads the current icon once, since the observer registered above reacts only to
                // later IconId changes.
                this.UpdateSelectedIcon();
            }
            
            // With a null service nothing is assigned and Category and Type stay null. These
            // callbacks are the only place Type, with its private setter, gets a value.
            setCategoryAndTypeService?.SetCategoryAndType(model, /*setCategory:*/ category => this.Category = category, /*setType:*/ type => this.Type = type, this);
        }

        public IIdObject Id
        {
            get { return this.Model.Id; }
        }

        public TModel Model { get; }

        public ICommand SaveNameCommand { get; }

        public bool LogicalNameReadOnly { get; }

        public bool ShowLogicalName { get; }

        public ICommand SaveLogicalNameCommand { get; }

        public IEnumerable<IVisualizationElement> IconList => this.visualizationElementsCollection.Items;

        public Visibility ShowIconSelection { get; }

        public ICommand SaveIconCommand { get; protected set; }

        /// <summary>
        /// Setting Name reruns validation, including when the observer copies a new EntityName from
        /// the model, so model-side renames refresh the error state too.
        /// </summary>
        public string Name
        {
            get { return this.Get<string>(); }
            set
            {
                this.Set(value);
                this.ValidateEntityName(value);
            }
        }

        public string LogicalName
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        public string Type
        {
            get { return this.Get<string>(); }
            private set { this.Set(value); }
        }

        public string Category
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        public IVisualizationElement SelectedIcon
        {
            get { return this.Get<IVisualizationElement>(); }
            set { this.Set(value); }
        }

        protected ILocalizationService LocalizationService { get; }

        protected IPropertyValidator NameValidator { get; }

        protected IRepositoryFactory RepositoryFactory { get; }

        /// <summary>
        /// Subclasses can override this to add rules. The default passes the name to the rename
        /// handler, which was built with this view model's ErrorsContainer and the Name property
        /// name.
        /// </summary>
        protected virtual void ValidateEntityName(string newName)
        {
            this.genericRenameEntityHandler.ValidateName(newName);
        }

        #region Change Name

        /// <summary>
        /// Copies the current name first, because the observer fires only on later changes of
        /// EntityName.
        /// </summary>
        private void ObserveEntityName()
        {
            this.Name = this.Model.EntityName;
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.EntityName, ignored =>
            {
                this.Name = this.Model.EntityName;
            }).Register(this);
        }

        /// <summary>
        /// The ordinal comparison is case-sensitive: model "Pump" and Name "pump" count as
        /// different, so the command is enabled as long as Name has no errors.
        /// </summary>
        private bool CanExecuteChangeName()
        {
            return !this.Model.EntityName.Equals(this.Name, StringComparison.Ordinal) &&
                   !this.ErrorsContainer.GetErrors(() => this.Name).Any();
        }

        private void ExecuteChangeName()
        {
            this.genericRenameEntityHandler.SaveName(this.Name);
        }

        protected abstract void AdditionalChangeNameAction(IRepository repository);

        #endregion

        #region Change Logical Name

        private void ObserveLogicalName()
        {
            this.LogicalName = this.Model.LogicalName;
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.LogicalName, ignored =>
            {
                this.LogicalName = this.Model.LogicalName;
            }).Register(this);
        }

        /// <summary>
        /// Same rule as for Name: enabled only for an ordinal difference from the model with no
        /// LogicalName errors.
        /// </summary>
        private bool CanExecuteChangeLogicalName()
        {
            return !this.Model.LogicalName.Equals(this.LogicalName, StringComparison.Ordinal) &&
                   !this.ErrorsContainer.GetErrors(() => this.LogicalName).Any();
        }

        /// <summary>
        /// The model is changed before saving, and the using block disposes the repository right
        /// after UpdateAndSave. If the values already match, nothing is written.
        /// </summary>
        private void ExecuteChangeLogicalName()
        {
            if (!this.Model.LogicalName.Equals(this.LogicalName))
            {
                this.Model.LogicalName = this.LogicalName;
                using (var repository = this.RepositoryFactory.CreateRepository())
                {
                    repository.UpdateAndSave(this.Model);
                }
            }
        }

        #endregion

        #region Change Icon

        /// <summary>
        /// IconId must parse as an int to index the collection: "12" selects element 12. A null or
        /// non-numeric IconId, or a model that is not an icon host, only logs an error and leaves
        /// SelectedIcon as it was. A null collection sets it to null.
        /// </summary>
        private void UpdateSelectedIcon()
        {
            string iconId = null;
            if (this.Model is IVisualizationElementHostModel iconHostModel)
            {
                iconId = iconHostModel.IconId;
                if (int.TryParse(iconId, out var iconIdAsInt))
                {
                    this.SelectedIcon = this.visualizationElementsCollection?[iconIdAsInt];
                    return;
                }
            }
            
            Log.Error("The icon '" + iconId + "' is not implemented.");
        }

        private void ObserveSelectedIcon()
        {
            if (this.Model is IVisualizationElementHostModel iconHostModel)
            {
                PropertyObserverFactory.CreateStatic(iconHostModel, () => iconHostModel.IconId, ignored =>
                {
                    this.UpdateSelectedIcon();
                }).Register(this);
            }
        }

        /// <summary>
        /// The comparison is textual against the icon's ToString form, so a model IconId of "07"
        /// and a selected icon 7 ("7") count as different.
        /// </summary>
        private bool CanExecuteChangeIcon()
        {
            var model = this.Model as IVisualizationElementHostModel;
            return model != null
                   && this.SelectedIcon != null
                   && model.IconId != this.SelectedIcon.IconId.ToString();
        }

        /// <summary>
        /// Writes the selected icon's id in ToString form, the form UpdateSelectedIcon parses back
        /// with int.TryParse, then saves through a new repository.
        /// </summary>
        private void ExecuteChangeIcon()
        {
            var model = this.Model as IVisualizationElementHostModel;
            if (model != null)
            {
                model.IconId = this.SelectedIcon.IconId.ToString();
                using (var repository = this.RepositoryFactory.CreateRepository())
                {
                    repository.UpdateAndSave(this.Model);
                }
            }
        }

        #endregion
    }
}
