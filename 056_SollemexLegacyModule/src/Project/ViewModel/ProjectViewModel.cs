/*
 * View model for one project's dynamic model, for a project tile or list entry. Its commands
 * rename, open, export and copy the project, add parts and typed elements, and change the
 * background colour, each by reading or writing members and child collections of the model. An
 * edited name is held in a cached field and checked locally for blankness and uniqueness, and is
 * written to the model only when the rename command runs. Renames made on the model arrive through
 * a weak-event listener and resync the cache. Opening first checks the data-model version, and on
 * a mismatch hands off to the open operation and reloads the project list region.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Project.Validation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Version;
using Sollemex.LegacyModule.Contracts.Project;
using Sollemex.LegacyModule.Project.Operations;
using log4net;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;



namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class ProjectViewModel : DynamicViewModelBase, IProjectViewModel, IDragSource
    {
        /// <summary>
        /// Shared logger, written to when the version cannot be read and when a project opens.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProjectViewModel));

        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly Func<IDynamicModel, ProjectSettingViewModel> createProjectSettingViewModel;
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IProjectValidator projectValidator;
        private readonly INewWindowManager newWindowManager;
        private readonly IProjectExportOperation projectExportOperation;
        private readonly IViewController viewController;
        private readonly IProjectCopyService copyService;
        /// <summary>
        /// Backing list for BackgroundImagesRepository; the constructor seeds it with an "OpenFile"
        /// entry.
        /// </summary>
        private readonly ObservableCollection<ImageItem> imageRepository = new ObservableCollection<ImageItem>();
        private DynamicViewModelCollection<ProjectPartViewModel> projectParts;
        private RelayCommand createProjectPartCommand;
        private RelayCommand changeBrushCommand;
        private dynamic selectedProjectPart;
        private ImageSource currentProjectImageSource;
        private ProjectSettingViewModel projectSettings;
        private RelayCommand createTypedElementCommand;
        private RelayCommand openProjectInNewWindowCommand;
        /// <summary>
        /// Cached project name: null until first read from the model's EntityName. It also holds an
        /// unsaved edit until ProjectRename writes it back or reverts it.
        /// </summary>
        private string projectName;
        private RelayCommand exportCommand;
		private RelayCommand copyCommand;
        /// <summary>
        /// Replaced on every OpenProject call by a fresh operation from the factory below.
        /// </summary>
        private IProjectOpenOperation openProjectOperation;
        private Func<IDynamicModel, IProjectOpenOperation> createProjectOpenOperation;

        public ProjectViewModel(IDynamicModel model,
			IProjectValidator projectValidator,
			ICurrentProjectProvider projectProvider,
			INavigationRequestPerformer navigationRequestPerformer,
            Func<IDynamicModel, ProjectSettingViewModel> createProjectSettingViewModel,
			INewWindowManager newWindowManager,
            InteractionRequest<Confirmation> interactionRequest,
            IProjectExportOperation projectExportOperation,
            IViewController viewController,
            IProjectCopyService copyService,
            Func<IDynamicModel, IProjectOpenOperation> createProjectOpenOperation) : base(model)
        {
            this.createProjectOpenOperation = createProjectOpenOperation;
            this.createProjectSettingViewModel = createProjectSettingViewModel;
            this.navigationRequestPerformer = navigationRequestPerformer;
			this.projectValidator = projectValidator;
			this.projectProvider = projectProvider;
			this.newWindowManager = newWindowManager;
		    this.projectExportOperation = projectExportOperation;
		    this.ProjectConfirmationRequest = interactionRequest;
            this.viewController = viewController;
			this.copyService = copyService;
            this.SubscribeToEventAggregator();

            // Entry whose click command is exposed as OpenFileDialogForNewImageCommand, so the
            // picker and that command share one action.
            ImageItem emptyInfo = new ImageItem("OpenFile")
            {
                ViewModel = this
            };

            this.OpenFileDialogForNewImageCommand = emptyInfo.ClickCommand;
            this.BackgroundImagesRepository.Add(emptyInfo);
		    
		    // Sorts the collection's default view by Text ascending, so every view bound to the
		    // default view sees entries in text order, the OpenFile entry included.
		    var newItemInfoView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.BackgroundImagesRepository);
			newItemInfoView.SortDescriptions.Add(new SortDescription("Text", ListSortDirection.Ascending));
        }

        public RelayCommand ChangeBrushCommand
        {
            get
            {
                // Built on first read and reused afterwards; the parameter must be a
                // SolidColorBrush, because ChangeBrush casts it to one.
                return changeBrushCommand ?? (changeBrushCommand = new RelayCommand(param =>
                {
                    ChangeBrush((Brush)param);
                }, false));
            }
        }

        public RelayCommand ExportCommand
        {
            get
            {
                return exportCommand ?? (exportCommand = new RelayCommand(param =>
                {
                    ExportProject();
                }, false));
            }
        }

	    public RelayCommand CopyCommand
	    {
		    get
		    {
                return copyCommand ?? (copyCommand = new RelayCommand(param =>
                {
                    CopyProject();
                }, false));
		    }
	    }

        /// <summary>
        /// Writes through this property are ignored; the colour changes only through
        /// ChangeBrushCommand, which raises the change notification for this name.
        /// </summary>
        public IDynamicModel CurrentProjectBackground
		{
			get
			{
				return Color;
			}
			set
			{
			}
		}

        public RelayCommand OpenFileDialogForNewImageCommand { get; set; }

		public IProjectSettingViewModel ProjectSettings
            {
                get
				{
					// Built on first read by the injected factory for this same model, then
					// reused.
					return projectSettings ?? (projectSettings = createProjectSettingViewModel(this.Model));
				}
            }

        /// <summary>
        /// Parses the model's DataModelVersion string. An empty or missing value, or any exception
        /// from reading, casting or parsing, is logged and yields 1.0.0. For example "2.1.0"
        /// becomes 2.1.0, while "" logs an error and returns 1.0.0.
        /// </summary>
        public SemVersion Version
        {
            get
            {
                try
                {
                    var versionString = (string)Model.GetMember("DataModelVersion");
                    if (!string.IsNullOrEmpty(versionString))
                    {
                        return SemVersion.Parse(versionString);
                    }
                    else
                    {
                        Log.Error("No Version found for " + ProjectName);
                        return new SemVersion(1, 0, 0);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("No Version found for " + ProjectName, ex);
                    return new SemVersion(1, 0, 0);
                }
            }
        }
        
        public ObservableCollection<ImageItem> BackgroundImagesRepository
        {
            get
            {
                return this.imageRepository;
            }
        }

        public ImageSource CurrentProjectImageSource
        {
            get
            {
                return this.currentProjectImageSource;
            }
            set
            {
                this.currentProjectImageSource = value;
                this.OnPropertyChanged("CurrentProjectImageSource");
            }
        }

        public ProjectPartViewModel SelectedProjectPart
        {
            get
            {
                return this.selectedProjectPart;
            }
            set
            {
                this.selectedProjectPart = value;
                this.OnPropertyChanged("SelectedProjectPart");
            }
        }

        public RelayCommand CreateProjectPartCommand
        {
            get
            {
                // The can-execute check goes through CanCreate, which currently always returns
                // true.
                return this.createProjectPartCommand ?? (this.createProjectPartCommand = new RelayCommand(
                    param =>
                    {
                        this.CreateProjectPart();
                    },
                    param =>
                    {
                        return this.CanCreate();
                    },
                    false));
            }
        }

        public RelayCommand CreateTypedElementCommand
        {
            get
            {
                return this.createTypedElementCommand ?? (this.createTypedElementCommand = new RelayCommand(
                    param =>
                    {
                        this.CreateTypedElement();
                    },
                    false));
            }
        }

        public IDynamicModel Color
        {
            get
            {
                return (IDynamicModel)this.Model.GetMember("Color");
            }
        }

        public RelayCommand OpenViewCommand
        {
            get 
		    { 
			    // Unlike the lazily cached commands, a new command is built on each read.
			    return new RelayCommand(
				    param =>
				    {
					    this.OpenProject();
				    },
				    false);
		    }
        }

	    public RelayCommand OpenProjectInNewWindowCommand
	    {
		    get
		    {
			    return this.openProjectInNewWindowCommand ?? (this.openProjectInNewWindowCommand = new RelayCommand(
				    param =>
					{
						// The window manager receives this project's base URI, id and current
						// cached name.
						this.newWindowManager.OpenNewWindow(this.BaseUri, this.Id, this.ProjectName);
					},
				    false)); 
		    }
	    }

        public ObservableCollection<ProjectPartViewModel> ProjectParts
        {
            get
            {
                // The child collection is fetched on every read but used only when the wrapper is
                // first built. The wrapper maps each child model to a ProjectPartViewModel and
                // hands delete and duplicate to the child collection.
                var childCollection = this.Model.GetChildCollection(QualifiedName.ProjectPart) as IDynamicModelCollection;
                return this.projectParts ?? (this.projectParts =
                    new DynamicViewModelCollection<ProjectPartViewModel>(
                        childCollection, 
                        ppvm => new ProjectPartViewModel(ppvm),
                        childCollection.Delete,
                        childCollection.Duplicate));
            }
        } 

        public RelayCommand ProjectRenameCommand
        {
            get
            {
				return new RelayCommand(
                    param =>
                    {
                        this.ProjectRename();
                    },
                    false);
            }
        }

        public string ProjectName
        {
            get
            {
                // Subscribes once to EntityName changes on the model, so renames made elsewhere
                // reach ReceiveWeakEvent and then ModelPropertyChanged.
                PropertyChangedEventManagerHelper.AddListenerOnce(this.Model, this, "EntityName");
                if (this.projectName == null)
                {
                    this.projectName = this.Model.GetMember("EntityName").ToString();
                }
                return this.projectName;
            }
            set
            {
                // The value is stored even when validation fails. The errors stay in
                // ErrorsOnValidation for the indexer, and the model is untouched until
                // ProjectRename runs.
                this.ValidateProjectName(value);
                this.projectName = value;
            }
        }

        public DateTime LastUsedTime
        {
            get
            { 
                // LastModified is read as text and parsed with DateTime.Parse under the current
                // culture.
                return DateTime.Parse(this.Model.GetMember("LastModified").ToString());
            }
        }

        public string MenuStringRename
        {
            get
            {
                return Contracts.Properties.Resources.ProjectTileMenu_Rename;
            }
        }

        public string MenuStringOpenInNewWindow
        {
            get
            {
                return Contracts.Properties.Resources.ProjectTileMenuOpenInNewWindow;
            }
        }

        public string MenuStringDeleteProject
        {
            get
            {
                return Contracts.Properties.Resources.ProjectTileMenu_DeleteProject;
            }
        }

        public string MenuStringExportProject
        {
            get
            {
                return Contracts.Properties.Resources.ProjectTileMenu_Export;
            }
        }

	    public string MenuStringCopyProject
	    {
		    get
		    {
			    return Contracts.Properties.Resources.ProjectTileMenu_Copy;
		    }
	    }

	    public string MenuStringOpenProject
        {
            get
            {
				return Contracts.Properties.Resources.ProjectTileMenuOpenProject;
            }
        }

        public IIdObject ProjectId
        {
            get
            {
                return this.Model.Id;
            }
        }

        /// <summary>
        /// Data-error lookup for bindings. For ProjectName with a recorded error, the first error's
        /// code text is used as a resource key and the localized message is stored in Error. While
        /// Error is non-null it is returned for every column; otherwise the base indexer answers.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName != null)
                {
                    switch (columnName)
                {
                    case "ProjectName":
                            IValidationError propertyError;
                            if (ErrorsOnValidation.ContainsKey(columnName) && ErrorsOnValidation.TryGetValue(columnName, out propertyError) && propertyError.HasErrors)
                        {
                                this.Error = Contracts.Properties.Resources.ResourceManager.GetString(propertyError.Errors.First().ToString());
                        }
                        break;
                }
                }
                return Error ?? base[columnName];
            }
        }

        public InteractionRequest<Confirmation> ProjectConfirmationRequest { get; private set; }
		
        /// <summary>
        /// Drops pending validation errors and restores the cached name from the model, discarding
        /// any unsaved edit.
        /// </summary>
        public void ResetValidationErrors()
        {
            this.ErrorsOnValidation.Clear();
            this.projectName = this.Model.GetMember("EntityName").ToString();
        }

        /// <summary>
        /// Delegates to the injected validator with this project's id, so the project's own current
        /// name should not count as a clash.
        /// </summary>
        public bool ProjectNameIsUnique(string value)
        {
            return this.projectValidator.IsProjectNameUnique(this.Id, value);
        }

        /// <summary>
        /// Weak-event entry point: the event args are treated as property changes, then passed on
        /// to the base handler.
        /// </summary>
        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            this.ModelPropertyChanged(e as PropertyChangedEventArgs);
            return base.ReceiveWeakEvent(managerType, sender, e);
        }

        public void CloseProject()
        {
            this.projectProvider.CloseProject();
        }

        protected override sealed void SubscribeToEventAggregator()
        {
        }

        /// <summary>
        /// Rejects any model whose category is not Project by throwing a type exception with a
        /// formatted, localized message.
        /// </summary>
        protected override void TypeValidator(IDynamicModel newModel)
        {
            if (newModel.Category != EntityType.Project)
            {
                throw new DynamicViewModelTypeException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Contracts.Properties.Resources.DynamicViewModelTypeExceptionText,
                        this,
                        this.Model));
            }
        }

        private void ModelPropertyChanged(PropertyChangedEventArgs e)
        {
            // Only an EntityName change matters: stale errors are cleared and the cache is
            // resynced, so the UI shows the name now in the model.
            if (e.PropertyName == "EntityName")
            {
                this.ErrorsOnValidation.Clear();
                this.projectName = this.Model.GetMember("EntityName").ToString();
                this.OnPropertyChanged("ProjectName");
            }
        }

        private void ProjectRename()
        {
            // The model is written only when the edit passed validation and differs from the
            // stored name. A failed write reverts to the model's name. In every other case errors
            // are cleared and the model name is restored; for example, typing a blank name records
            // NoCharacters, and this command then puts the old name back.
            if (this.ErrorsOnValidation.Count == 0 && ((dynamic)this.Model).EntityName != this.projectName)
            {
                try
                {
                    ((dynamic)this.Model).EntityName = this.projectName;
                }
                catch (Exception)
                {
                    this.projectName = ((dynamic)this.Model).EntityName;
                    this.OnPropertyChanged("ProjectName");
                }
            }
            else
            {
                ErrorsOnValidation.Clear();
                Error = null;
                this.projectName = ((dynamic)this.Model).EntityName;
                this.OnPropertyChanged("ProjectName");
            }
        }

        private void CreateTypedElement()
        {
            // New typed elements go into the Interface child collection. Type and subtype are both
            // Scene, stored as strings produced by each enum's TypeConverter.
            var templateCollection = this.Model.GetChildCollection(QualifiedName.Interface) as IDynamicModelCollection;
            dynamic template = templateCollection.GetTemplate();
            
            TypeConverter typeConverter = TypeDescriptor.GetConverter(typeof(TypedElementTypeEnum));
            template.Type = typeConverter.ConvertTo(TypedElementTypeEnum.Scene, typeof(string));
            
            TypeConverter subTypeConverter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            template.Subtype = subTypeConverter.ConvertTo(TypedElementSubTypeEnum.Scene, typeof(string));

            templateCollection.Create(template);
        }

        private void CreateProjectPart()
        {
            var templateCollection = this.Model.GetChildCollection(QualifiedName.ProjectPart) as IDynamicModelCollection;
            dynamic template = templateCollection.GetTemplate();
            // A new part takes the localized default name, which the user can rename later.
            template.EntityName = Contracts.Properties.Resources.DefaultTextNewProjectPart;
            templateCollection.Create((IDynamicTemplate)template);
        }

        private bool CanCreate()
        {
            return true;
        }

        /// <summary>
        /// Model colour channels are stored as strings, so each is parsed as a byte and compared.
        /// Only channels that differ are written, so a brush with R=16 against a stored "16" leaves
        /// Red untouched. The notification is raised afterwards whether or not anything changed.
        /// </summary>
        private void ChangeBrush(Brush brush)
        {
            Color color = ((SolidColorBrush)brush).Color;
            dynamic childCollection = this.Model.GetMember("Color");
            if (color.A != byte.Parse(childCollection.Alpha))
            {
                childCollection.Alpha = color.A;
            }
            if (color.R != byte.Parse(childCollection.Red))
            {
                childCollection.Red = color.R;
            }
            if (color.G != byte.Parse(childCollection.Green))
            {
                childCollection.Green = color.G;
            }
            if (color.B != byte.Parse(childCollection.Blue))
            {
                childCollection.Blue = color.B;
            }
            
            this.OnPropertyChanged("CurrentProjectBackground");
        }

        private void ExportProject()
        {
            this.projectExportOperation.Execute(ProjectName, Model);                       
        }

	    private void CopyProject()
	    {
		    this.copyService.Execute(Model);			    
	    }

        /// <summary>
        /// Clears old errors first. A blank or whitespace name adds NoCharacters. Uniqueness is
        /// still queried after that, but NotUnique is added only when no earlier error exists. An
        /// ExceptionBase thrown during these checks is recorded as NotUnique. Returns true only
        /// when no errors remain.
        /// </summary>
        private bool ValidateProjectName(string value)
        {
            this.ErrorsOnValidation.Clear();
            Error = null;
            try
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.ErrorsOnValidation.Add("ProjectName", new ValidationError(ErrorCodes.NoCharacters));
                }
            
                if (!this.ProjectNameIsUnique(value) && this.ErrorsOnValidation.Count == 0)
                {
                    this.ErrorsOnValidation.Add("ProjectName", new ValidationError(ErrorCodes.NotUnique));
                }
            }
            catch (ExceptionBase)
            {
                this.ErrorsOnValidation.Add("ProjectName", new ValidationError(ErrorCodes.NotUnique));
            }

            // Error gets a text form of the first recorded entry; the indexer may later replace it
            // with the localized message.
            if (this.ErrorsOnValidation.Any())
            {
                this.Error = this.ErrorsOnValidation.First().ToString();
            }
            
            return !this.ErrorsOnValidation.Any();
        }
	    
        private void OpenProject()
        {
            // The factory decides from this model whether its data version fits. On a match the
            // project becomes current, the OpenedProject view is shown in MiddleRegion with this
            // id, and the open is logged.
            this.openProjectOperation = createProjectOpenOperation(this.Model);
            if (this.openProjectOperation.VersionMatches)
            {
                projectProvider.OpenProject(this.Model);
                this.navigationRequestPerformer.PerformNavigation("OpenedProject", "MiddleRegion", this.Model.Id, false);
                Log.InfoFormat("Project opened [name:{0}, id:{1}]", Model.GetMember("EntityName"), Model.Id.Id);
                return;
            }

            // On a mismatch the open operation handles the model, and the region is then reset to
            // the project list.
            this.openProjectOperation.HandleVersionMismatch(this.Model);
            this.ResetProjectView();
        }

        private void ResetProjectView()
        {
            // Navigating to DummyControl first means the UserProjects request that follows targets
            // a different view from the one currently shown in MiddleRegion.
            this.navigationRequestPerformer.PerformNavigation("DummyControl", "MiddleRegion", null, true);
            this.navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);
        }
    }
}
