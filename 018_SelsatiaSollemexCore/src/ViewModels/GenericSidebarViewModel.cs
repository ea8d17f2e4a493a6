using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.ViewModels
{
    /// <summary>
    /// Generic SidebarViewModel class which provides common logic for all editable model entities.
    /// </summary>
    /// <typeparam name="TModel">The type of the model.</typeparam>
    public abstract class GenericSidebarViewModel<TModel> : ValidatableBindableBase, IGenericSidebarViewModel<TModel> where TModel : class, IEntityModel, IGdsObject
    {


        private readonly IVisualizationElementsCollection visualizationElementsCollection;





        /// <summary>
        /// Initializes a new instance of the <see cref="GenericSidebarViewModel{TModel}"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="nameValidator">A property validator for the entity name.</param>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="localizationService">The localization service.</param>
        /// <param name="visualizationElementsCollection">The visualization elements collection.</param>
        /// <param name="setCategoryAndTypeService">The service provider for device category and type.</param>
        protected GenericSidebarViewModel(TModel model, IPropertyValidator nameValidator,
            IRepositoryFactory repositoryFactory, ILocalizationService localizationService,
            IVisualizationElementsCollection visualizationElementsCollection,
            ISetCategoryAndTypeService setCategoryAndTypeService)
        {
            Model = model;
            this.NameValidator = nameValidator;
            this.RepositoryFactory = repositoryFactory;
            this.LocalizationService = localizationService;
            this.visualizationElementsCollection = visualizationElementsCollection;


            // Must run before SaveNameCommand is created so Name already holds the model's name
            // and validation has run once.
            ObserveEntityName();
            SaveNameCommand = new RelayCommand(ignored => ExecuteChangeName(), ignored => CanExecuteChangeName());
            // The logical name row, its observer and its command exist only when this toggle is
            // on; otherwise SaveLogicalNameCommand stays null.
            ShowLogicalName = FeatureToggle.Instance["HideInRelease"] ? Visibility.Visible : Visibility.Collapsed;
            if (ShowLogicalName == Visibility.Visible)
            {
                ObserveLogicalName();
                SaveLogicalNameCommand = new RelayCommand(ignored => ExecuteChangeLogicalName(),
                    ignored => CanExecuteChangeLogicalName());
            }



            // Icon selection applies only to models that host a visualization element; for others
            // SaveIconCommand stays null.
            ShowIconSelection = model is IVisualizationElementHostModel
                ? Visibility.Visible
                : Visibility.Collapsed;


            if (ShowIconSelection == Visibility.Visible)
            {
                // The observer is registered before the first UpdateSelectedIcon call, which
                // clears the selection when the model's IconId does not parse as an integer.
                ObserveSelectedIcon();
                SaveIconCommand = new RelayCommand(ignored => ExecuteChangeIcon(),
                    ignored => CanExecuteChangeIcon());
                UpdateSelectedIcon();
            }


            // Category and Type are filled through callbacks, so they may be set after the
            // constructor returns.
            setCategoryAndTypeService.SetCategoryAndType(model, category => Category = category,
                type => Type = type, this);
        }

        /// <summary>
        /// Gets the Id of the entity.
        /// </summary>
        public IIdObject Id
        {
            get
            {
                return Model.Id;
            }
        }

        /// <summary>
        /// Gets the entity model.
        /// </summary>
        public TModel Model { get; private set; }

        /// <summary>
        /// Gets or sets the entity name.
        /// </summary>
        /// <value>
        /// The entity name.
        /// </value>
        public string Name
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
                // Validation runs on every assignment, including updates coming from the model
                // observer, so errors always match the current text.
                ValidateEntityName(value);
            }
        }

        /// <summary>
        /// Gets the command to change the entity name.
        /// </summary>
        public ICommand SaveNameCommand { get; private set; }

        /// <summary>
        /// Gets or sets the logical name.
        /// </summary>
        public string LogicalName
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the logical name of the entity is read only.
        /// </summary>
        public bool LogicalNameReadOnly
        {
            get
            {
                // Read on each access, so the read-only state follows the toggle at the time of
                // binding.
                return FeatureToggle.Instance["LogicalNameIsEditable"] == false;
            }
        }

        /// <summary>
        /// Gets the visibility of the logical name.
        /// </summary>
        public Visibility ShowLogicalName { get; private set; }

        /// <summary>
        /// Gets the command to change the logical name.
        /// </summary>
        public ICommand SaveLogicalNameCommand { get; private set; }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        public string Type
        {
            get
            {
                return Get<string>();
            }
            private set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets a category of the device.
        /// </summary>
        public string Category
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }


        /// <summary>
        /// Gets the list of icons.
        /// </summary>
        public IEnumerable<IVisualizationElement> IconList
        {
            get
            {
                return this.visualizationElementsCollection.Items;
            }
        }


        /// <summary>
        /// Gets or sets the selected icon.
        /// </summary>
        /// <value>
        /// The selected icon.
        /// </value>
        public IVisualizationElement SelectedIcon
        {
            get { return this.Get<IVisualizationElement>(); }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets a flag to show the visualization element selection on the UI.
        /// </summary>
        public Visibility ShowIconSelection { get; private set; }

        /// <summary>
        /// Gets the command to change the icon.
        /// </summary>
        public ICommand SaveIconCommand { get; protected set; }

        /// <summary>
        /// Gets the localization service.
        /// </summary>
        protected ILocalizationService LocalizationService { get; private set; }

        /// <summary>
        /// Gets the validator which shall be used to validate the name.
        /// </summary>
        protected IPropertyValidator NameValidator { get; private set; }

        /// <summary>
        /// Gets the repository factory.
        /// </summary>
        protected IRepositoryFactory RepositoryFactory { get; private set; }

        private void ObserveEntityName()
        {
            // model name should always be set, because it is not set from user in main view model
            this.Name = this.Model.EntityName;

            // name of model is observed and should change the user visible name as well
            var entityNameObserver = PropertyObserverFactory.CreateStatic(Model, () => Model.EntityName, updatedModel => Name = Model.EntityName);

            entityNameObserver.Register(this);
        }

        private void ValidateEntityName(string newName)
        {
            // Old errors are cleared first so a name that becomes valid loses its previous error.
            this.ErrorsContainer.ClearErrors(() => Name);

            if (false == NameValidator.Validate(new List<string>(), newName))
            {
                ErrorsContainer.SetErrors(() => Name, new[] { Resources.Resources.NameEmpty });
            }
        }

        private bool CanExecuteChangeName()
        {
            // Ordinal comparison: a change in letter case alone counts as a change and enables
            // saving.
            return !Model.EntityName.Equals(Name, StringComparison.Ordinal)
                   && !this.ErrorsContainer.GetErrors(() => Name).Any();
        }

        private void ExecuteChangeName()
        {
            // Trimmed before comparing, so a name that differs only by surrounding spaces is not
            // saved but is still normalised in the view.
            Name = Name.Trim();
            if (Model == null || Model.EntityName.Equals(Name))
            {
                return;
            }

            // The model is changed before saving; its name observer then writes the same value
            // back into Name.
            Model.EntityName = Name;
            using (var repository = this.RepositoryFactory.CreateRepository())
            {
                repository.UpdateAndSave(Model);
            }
        }

        private void ObserveLogicalName()
        {
            // logical name should always be set, because it is not set from user in main view model
            this.LogicalName = this.Model.LogicalName;

            // logical name of model is observed and should change the user visible logical name as well
            var logicalNameObserver = PropertyObserverFactory.CreateStatic(Model, () => Model.LogicalName, updatedModel => LogicalName = Model.LogicalName);

            logicalNameObserver.Register(this);
        }

        private bool CanExecuteChangeLogicalName()
        {
            // Ordinal comparison as for the entity name; no validator adds LogicalName errors
            // here, so only the difference decides.
            return !Model.LogicalName.Equals(LogicalName, StringComparison.Ordinal)
                   && !this.ErrorsContainer.GetErrors(() => LogicalName).Any();
        }

        private void ExecuteChangeLogicalName()
        {
            if (Model.LogicalName.Equals(LogicalName))
            {
                return;
            }

            // Logical names are saved as entered, without trimming.
            Model.LogicalName = LogicalName;
            using (var repository = this.RepositoryFactory.CreateRepository())
            {
                repository.UpdateAndSave(Model);
            }
        }


        /// <summary>
        /// Updates the selected icon.
        /// </summary>
        private void UpdateSelectedIcon()
        {
            var iconHostModel = this.Model as IVisualizationElementHostModel;
            if (iconHostModel != null)
            {
                int iconId;
                // IconId is stored as text; only values that parse as an integer can select an
                // entry from the collection.
                if (int.TryParse(iconHostModel.IconId, out iconId))
                {
                    SelectedIcon = visualizationElementsCollection[iconId];
                    return;
                }
            }

            // Reached when the model is not an icon host or its IconId is not an integer,
            // including null or empty; no icon is shown then.
            SelectedIcon = null;
        }

        /// <summary>
        /// Observes the selected icon.
        /// </summary>
        private void ObserveSelectedIcon()
        {
            var iconHostModel = Model as IVisualizationElementHostModel;
            if (iconHostModel != null)
            {
                // Any change of IconId on the model reselects the icon, keeping the view in step
                // with external updates.
                var iconIdObserver = PropertyObserverFactory.CreateStatic(
                    iconHostModel,
                    () => iconHostModel.IconId,
                    ignored => this.UpdateSelectedIcon());
                iconIdObserver.Register(this);
            }
        }

        private bool CanExecuteChangeIcon()
        {
            var iconHostModel = Model as IVisualizationElementHostModel;
            return iconHostModel != null && this.SelectedIcon != null &&
                   iconHostModel.IconId != this.SelectedIcon.IconId.ToString();
        }

        private void ExecuteChangeIcon()
        {
            var iconHostModel = Model as IVisualizationElementHostModel;
            if (iconHostModel != null)
            {
                // The id is written back as text to match the model's string IconId.
                iconHostModel.IconId = this.SelectedIcon.IconId.ToString();
                using (var repository = this.RepositoryFactory.CreateRepository())
                {
                    repository.UpdateAndSave(Model);
                }
            }
        }

    }
}
