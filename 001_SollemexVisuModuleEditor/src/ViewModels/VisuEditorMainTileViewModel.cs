using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.CoreObjects;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;

using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Models;
using Sollemex.VisuModule.Editor.Properties;

using Microsoft.Practices.Prism.ViewModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// The Visu Editor Main Tile View Model
    /// </summary>
    public class VisuEditorMainTileViewModel : TileViewModelBase
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Open visu editor command field
        /// </summary>
        private RelayCommand openCommand;

        public VisuEditorMainTileViewModel(IModuleSettingsRepository<IVisuEditorSettingsModel> modelProvider, IPropertyObserverFactory propertyObserverFactory, INavigationRequestPerformer navigationRequestPerformer, ICurrentProjectProvider projectProvider, IRepositoryFactory repositoryFactory)
            : base(modelProvider.Get())
        {
            // The argument checks run only after the base constructor has already called
            // modelProvider.Get().
            if (modelProvider == null)
            {
                throw new ArgumentNullException("modelProvider", "The modelProvider is null. Failed to created VisuEditorTileViewModel");
            }

            if (propertyObserverFactory == null)
            {
                throw new ArgumentNullException("propertyObserverFactory", "The propertyObserverFactory is null. Failed to created VisuEditorTileViewModel");
            }

            this.projectProvider = projectProvider;
            this.repositoryFactory = repositoryFactory;
            this.navigationRequestPerformer = navigationRequestPerformer;
            // This reads and may write the repository, so constructing the tile can create the
            // editor container in the store.
            this.InitializeViewModel();
        }

        #region Properties

        /// <summary>
        /// Gets a string to indicate that data are still loading.
        /// </summary>
        /// <value>
        /// A string to indicate that data are still loading.
        /// </value>
        public string Loading
        {
            get { return Selsatia.Sollemex.Resources.Resources.Loading; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="VisuEditorMainTileViewModel"/> is finished.
        /// It's always false so that the cancel button is always shown.
        /// </summary>
        /// <value>
        ///   <c>true</c> if finished; otherwise, <c>false</c>.
        /// </value>
        public bool IsFinished
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the name of the tile.
        /// </summary>
        /// <value>
        /// The name of the tile.
        /// </value>
        public string TileName
        {
            get { return Resources.VisuEditorTileName; }
        }

        /// <summary>
        /// Gets the tile description.
        /// </summary>
        /// <value>
        /// The tile description.
        /// </value>
        public string TileDescription
        {
            get { return Resources.VisuEditorTileDescription; }
        }

        /// <summary>
        /// Gets the tile image brush.
        /// </summary>
        /// <value>
        /// The tile image brush.
        /// </value>
        public Brush TileImageBrush
        {
            get
            {
                // FindResource throws if the key is missing. A resource that is not a Brush gives
                // null.
                return System.Windows.Application.Current.FindResource("SelsatiaIconTodo") as Brush;
            }
        }

        /// <summary>
        /// Gets the string to for open menu item.
        /// </summary>
        /// <value>
        /// The string to open a menu entry.
        /// </value>
        public string MenuOpenString
        {
            get { return Selsatia.Sollemex.Resources.Resources.MenuOpenString; }
        }

        /// <summary>
        /// Gets the OpenCommand.
        /// </summary>
        /// <value>
        /// The command which should be executed when user clicks on the menu entry.
        /// </value>
        public ICommand OpenCommand
        {
            get
            {
                return this.openCommand ??
                       (this.openCommand = new RelayCommand(
                           param =>
                               {
                                   this.NavigateToVisuEditorTileView();
                               },
                           true));
            }
        }

        public IIdObject ProjectId { get; private set; }

        public VisuEditorModel VisuEditor { get; set; }

        private ApplicationModel Application { get; set; }

        #endregion

        private void NavigateToVisuEditorTileView()
        {
            // The view and region names must match the registered view name and the shell region.
            this.navigationRequestPerformer.PerformNavigation("VisuEditorContainerView", "MiddleRegion", null, false);
        }

        private void InitializeViewModel()
        {
            // ProjectId must be set first, because every collection URI below derives from it.
            this.ProjectId = this.projectProvider.GetCurrentProjectId();

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The model must be created and saved in the data store
                // Retrieve the model collection and get or create the model of the current project
                var apps = repository.GetCollection<ApplicationModel>(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(this.ProjectId.UriString, QualifiedName.Applications));
                // First throws InvalidOperationException if the project has no VISU application.
                this.Application = apps.First(m => m.Type == ApplicationType.Visu);
                var visuEditorModels = repository.GetChildCollection<VisuEditorModel>(this.Application, QualifiedName.Selsatia_Sollemex_VisuModule_Editor_Contracts_Public_VisuEditorApplicationContainer);
                if (visuEditorModels != null && visuEditorModels.Any())
                {
                    // If several containers exist, the first one is used; one is created only when
                    // none exist or the collection is null.
                    this.VisuEditor = visuEditorModels.First();
                }
                else
                {
                    this.VisuEditor = this.CreateVisuEditorApplicationContainer(repository);
                }
            }
        }

        private VisuEditorModel CreateVisuEditorApplicationContainer(IRepository repository)
        {
            // This depends on Application being set, since the new id is created in that
            // application's child collection.
            var collectionUri = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(this.Application.Id.UriString, QualifiedName.Selsatia_Sollemex_VisuModule_Editor_Contracts_Public_VisuEditorApplicationContainer);
            var visuEditorApplicationContainerModel = new VisuEditorModel(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(collectionUri));

            // The container is saved immediately, so later tiles find it and do not create another
            // one.
            repository.CreateAndSave(visuEditorApplicationContainerModel);
            return visuEditorApplicationContainerModel;
        }
    }
}
