using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Input;

using global::Selsatia.Sollemex.ConfigurationServiceClient.Model;
using global::Selsatia.Sollemex.Core.Contracts;
using global::Selsatia.Sollemex.Core.Contracts.Projects;
using global::Selsatia.Sollemex.Core.Extensions;
using global::Selsatia.Sollemex.Universal;
using global::Selsatia.Sollemex.Universal.Interfaces;
using global::Selsatia.Sollemex.Universal.Infrastructure;
using global::Sollemex.VisuModule.Editor.Contracts.Public;
using global::Sollemex.VisuModule.Editor.Models;
using global::Sollemex.VisuModule.Editor.Operations;
using global::Sollemex.VisuModule.Editor.Preview;
using global::Sollemex.VisuModule.Editor.Properties;
using global::Sollemex.VisuModule.Editor.Utility;
using global::Prism.Events;
using global::Prism.Interactivity.InteractionRequest;
using global::Microsoft.Practices.Prism.Regions;
using Resources = Selsatia.Sollemex.Resources.Resources;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// Visualization Editor Content View-Model
    /// </summary>
    public class VisualizationEditorContentViewModel : INavigationAware, INotifyPropertyChanged
    {
        /// <summary>
        /// Clipboard format name under which copy stores the ids and paste and the paste check look
        /// them up; all three must use the same string.
        /// </summary>
        public const string ClipboardFormatString = "MenuItemURI";

        /// <summary>
        /// The default profile name
        /// </summary>
        private const string DefaultProfileName = "default profile";

        /// <summary>
        /// The menu item service
        /// </summary>
        private readonly IMenuItemService menuItemService;

        /// <summary>
        /// The visualization editor service 
        /// </summary>
        private readonly IVisualizationEditorService visualizationEditorService;

        /// <summary>
        /// The menu item synchronizer
        /// </summary>
        private readonly IMenuItemSynchronizer menuItemSynchronizer;

        /// <summary>
        /// Provides information about the current opened project.
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        /// Clipboard access can throw COMException, so every call through this field is wrapped and
        /// never lets that exception escape.
        /// </summary>
        private readonly IClipboard clipboard;

        private readonly IEventAggregator eventAggregator;

        private readonly MenuItemManipulationService menuItemManipulationService;

        /// <summary>
        /// The device preview model.
        /// </summary>
        private DevicePreviewModel devicePreviewModel;

        /// <summary>
        /// The current selected menu item.
        /// </summary>
        private MenuItem selectedMenuItem;

        /// <summary>
        /// The selected preview property model
        /// </summary>
        private PreviewPropertyModel selectedPreviewPropertyModel;

        /// <summary>
        /// The default profile
        /// </summary>
        private VisuProfile defaultProfile;

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualizationEditorContentViewModel"/> class.
        /// </summary>
        /// <param name="currentProjectProvider">The current project provider</param>
        /// <param name="menuItemService">The menu item preview service.</param>
        /// <param name="visualizationEditorService">The visualization editor service.</param>
        /// <param name="regenerateProfileInteractionRequest">The interaction request, which is used to confirm whether to regenerate the profile or not.</param>
        /// <param name="menuItemSynchronizer">The menu item synchronizer.</param>
        public VisualizationEditorContentViewModel(ICurrentProjectProvider currentProjectProvider, IMenuItemService menuItemService, IVisualizationEditorService visualizationEditorService, InteractionRequest<Confirmation> regenerateProfileInteractionRequest, IMenuItemSynchronizer menuItemSynchronizer, IClipboard clipboard, IEventAggregator eventAggregator, MenuItemManipulationService menuItemManipulationService)
        {
            // Arguments are stored without null checks; a null dependency fails only when first
            // used.
            this.currentProjectProvider = currentProjectProvider;
            this.menuItemService = menuItemService;
            this.visualizationEditorService = visualizationEditorService;
            this.menuItemSynchronizer = menuItemSynchronizer;
            // The view binds to this request; RegenerateCurrentProfile raises it and regeneration
            // runs only in the confirm callback.
            this.RegenerateProfileConfirmationRequest = regenerateProfileInteractionRequest;
            this.clipboard = clipboard;
            this.eventAggregator = eventAggregator;
            this.menuItemManipulationService = menuItemManipulationService;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        /// <summary>
        /// Gets the regenerate profile command.
        /// </summary>
        public ICommand RegenerateCurrentProfileCommand
        {
            get { return new RelayCommand(RegenerateCurrentProfile); }
        }

        /// <summary>
        /// Gets the update profile command.
        /// </summary>
        public ICommand UpdateCurrentProfileCommand
        {
            get { return new RelayCommand(UpdateCurrentProfile); }
        }

        /// <summary>
        /// Gets the create new folder command.
        /// </summary>
        public ICommand CreateNewFolderCommand
        {
            get { return new RelayCommand(CreateNewFolder); }
        }

        /// <summary>
        /// Gets the device preview model.
        /// </summary>
        public DevicePreviewModel DevicePreviewModel
        {
            get { return this.devicePreviewModel; }
            private set
            {
                this.devicePreviewModel = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the drag and drop handler.
        /// </summary>
        public MenuItemDragDropHandler DragDropHandler
        {
            get { return new MenuItemDragDropHandler(this.visualizationEditorService); }
        }

        /// <summary>
        /// Gets the available layouts.
        /// </summary>
        public IEnumerable<DevicePreviewLayout> AvailableLayouts
        {
            get { return new[] { DevicePreviewLayout.Phone, DevicePreviewLayout.Tablet }; }
        }

        /// <summary>
        /// Gets or sets the selected menu item.
        /// </summary>
        public MenuItem SelectedMenuItem
        {
            // Setting a new item marks it selected but does not clear IsSelected on the previously
            // selected item.
            get { return this.selectedMenuItem; }
            set
            {
                this.selectedMenuItem = value;
                if (this.selectedMenuItem != null)
                {
                    this.selectedMenuItem.IsSelected = true;
                }

                // The change is raised before the preview model is rebuilt, so SelectedMenuItem
                // handlers still see the old PreviewPropertyModel. A null selection yields a null
                // preview model.
                this.OnPropertyChanged();
                this.PreviewPropertyModel = this.CreatePreviewPropertyModel(this.selectedMenuItem);
            }
        }

        /// <summary>
        /// Gets the selected preview property model.
        /// </summary>
        public PreviewPropertyModel PreviewPropertyModel
        {
            get { return this.selectedPreviewPropertyModel; }
            private set
            {
                this.selectedPreviewPropertyModel = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the interaction request, which is used to confirm whether to regenerate the profile or not.
        /// </summary>
        public InteractionRequest<Confirmation> RegenerateProfileConfirmationRequest { get; private set; }

        #endregion

        #region INavigationAware Members

        /// <summary>
        /// Called when the implementer has been navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The first visit to a project without a profile named DefaultProfileName builds one
            // from the project; later visits reuse the stored profile as it is.
            if (this.TryGetDefaultProfile() == null)
            {
                var root = this.menuItemService.CreateMenuStructure(this.GetCurrentOpenedProject());
                this.visualizationEditorService.CreateMenuElementItemsIntoNewProfile(DefaultProfileName, root);
            }

            // This runs on every navigation, because IsNavigationTarget always reuses this
            // instance, so the preview is rebuilt each time.
            this.LoadMenuStructure();
        }

        /// <summary>
        /// Called to determine if this instance can be reused.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns>
        /// true if the navigation request can be handled by the current instance; otherwise false.
        /// </returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism keeps one instance of this view model for every navigation to
            // the view.
            return true;
        }

        /// <summary>
        /// Called when the implementer is being navigated away from.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the specified model and assigns changes to the specified node.
        /// </summary>
        /// <param name="model">The model.</param>
        public void ExecuteSaveProperties(PreviewPropertyModel model)
        {
            // Nothing is saved while model["Name"] returns a non-empty string.
            if (!string.IsNullOrEmpty(model["Name"]))
            {
                return;
            }

            var menuElement = this.visualizationEditorService.GetMenuElementItemById(model.Id);
            // An unchanged name returns before any service update or change notification.
            if (menuElement.Name == model.Name)
            {
                return;
            }

            menuElement.Name = model.Name;
            this.visualizationEditorService.UpdateMenuElementItem(menuElement);
            ((MenuElementItem)menuElement).RaisePropertyChanged(() => menuElement.Name);
        }

        public void CopyMenuItem()
        {
            // Only the ids of the item and project go on the clipboard, not the item itself; paste
            // looks the item up again by id.
            var selectedMenuItem = this.SelectedMenuItem;
            var copyMenuItemContainer = new CopyMenuItemContainer()
            {
                MenuItemId = selectedMenuItem.Id,
                ProjectId = this.GetCurrentOpenedProject().Id
            };
            try
            {
                this.clipboard.SetData(ClipboardFormatString, copyMenuItemContainer);
            }
            catch (COMException)
            {
                // A clipboard failure is shown to the user as an error message and the copy is
                // dropped.
                Selsatia.Sollemex.Core.Contracts.EventAggregatorExtensions.ShowInfoMessage(this.eventAggregator, Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
            }
        }

        public bool CanCopySelectedItem()
        {
            var selectedMenuItem = this.SelectedMenuItem;
            if (selectedMenuItem == null)
            {
                return false;
            }

            // Only channels can be copied; folders and other item types cannot.
            return selectedMenuItem.IsChannel;
        }

        /// <summary>
        /// Paste is offered only when an item is selected, the clipboard holds this format with
        /// both ids set, the copied element still exists, it comes from the project open now, and
        /// the drop rules accept a channel on the selection.
        /// </summary>
        public bool CanPasteCopiedItem()
        {
            var selectedMenuItem = this.SelectedMenuItem;
            if (selectedMenuItem == null)
            {
                return false;
            }

            if (!this.HasDataInClipboard())
            {
                return false;
            }

            CopyMenuItemContainer copiedMenuItem;
            try
            {
                copiedMenuItem = this.clipboard.GetData<CopyMenuItemContainer>(ClipboardFormatString);
            }
            catch (COMException)
            {
                // Here a clipboard failure just disables paste, without a message, since this
                // check can run often.
                return false;
            }

            if (copiedMenuItem == null || copiedMenuItem.ProjectId == null || copiedMenuItem.MenuItemId == null)
            {
                return false;
            }

            var menuElementItemFromClipboard = this.visualizationEditorService.GetMenuElementItemById(copiedMenuItem.MenuItemId);
            // An id from another project, or one whose element no longer exists, disables paste.
            if (menuElementItemFromClipboard != null && this.IsInCurrentProject(copiedMenuItem.ProjectId))
            {
                return MenuItemDragDropHandler.CanDropChannelHere(selectedMenuItem);
            }

            return false;
        }

        public void PasteMenuItem()
        {
            var selectedMenuItem = this.SelectedMenuItem;
            CopyMenuItemContainer copiedMenuItem = null;
            try
            {
                copiedMenuItem = this.clipboard.GetData<CopyMenuItemContainer>(ClipboardFormatString);
            }
            catch (COMException)
            {
                // After a clipboard failure copiedMenuItem stays null and the next check ends the
                // paste.
                Selsatia.Sollemex.Core.Contracts.EventAggregatorExtensions.ShowInfoMessage(this.eventAggregator, Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
            }

            if (copiedMenuItem == null || copiedMenuItem.MenuItemId == null)
            {
                return;
            }

            // If reading ProjectId throws InvalidOperationException, this stays null,
            // IsInCurrentProject returns false and nothing is pasted.
            IIdObject copiedProjectId = null;
            try
            {
                copiedProjectId = copiedMenuItem.ProjectId;
            }
            catch (InvalidOperationException)
            {
                Selsatia.Sollemex.Core.Contracts.EventAggregatorExtensions.ShowInfoMessage(this.eventAggregator, Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
            }
            
            var isInCurrentProject = this.IsInCurrentProject(copiedProjectId);
            using (MouseCursor.Create(null))
            {
                if (isInCurrentProject && selectedMenuItem != null)
                {
                    // The paste goes into the container GetTargetContainer picks for the
                    // selection, which may differ from the selected item.
                    selectedMenuItem = MenuItemDragDropHandler.GetTargetContainer(selectedMenuItem);

                    var insertMenuItem = this.GetCopiedMenuItem(copiedMenuItem);
                    this.menuItemManipulationService.PasteMenuItem(insertMenuItem, selectedMenuItem);
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged members

        /// <summary>
        /// Called when a property value changes.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Helper methods and command methods

        /// <summary>
        /// Sets the index at last position.
        /// </summary>
        /// <param name="newFolder">The new folder.</param>
        /// <param name="root">The root.</param>
        private static void SetIndexAtLastPosition(MenuItem newFolder, MenuItem root)
        {
            if (root.Children.Any())
            {
                // The new folder is placed after the highest existing index; with child indices 0,
                // 3 and 5 it gets 6. With no children, the index AddFolder set is kept.
                newFolder.Index = root.Children.Max(child => child.Index) + 1;
            }
        }

        /// <summary>
        /// Gets the current opened project.
        /// </summary>
        /// <returns>
        /// The opened project.
        /// </returns>
        private IProjectModel GetCurrentOpenedProject()
        {
            return this.currentProjectProvider.GetCurrentOpenedProject();
        }

        /// <summary>
        /// Regenerates the current profile.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void RegenerateCurrentProfile(object parameter)
        {
            // Regeneration rebuilds the profile from the project, so it runs only after the user
            // confirms the dialog.
            this.RegenerateProfileConfirmationRequest.ConfirmWithDialog(
                Properties.Resources.RegenerateProfileConfirmationTitle,
                Properties.Resources.RegenerateProfileConfirmationContent,
                Properties.Resources.RegenerateProfileConfirmationConfirmButton,
                Properties.Resources.RegenerateProfileConfirmationDeclineButton,
                this.DoRegenerateProfile);
        }

        /// <summary>
        /// Updates the current profile.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void UpdateCurrentProfile(object obj)
        {
            // Unlike regeneration, this applies the project to the existing menu structure instead
            // of rebuilding it, and asks for no confirmation.
            var menuItemStructure = this.visualizationEditorService.GetMenuItem(this.TryGetDefaultProfile());
            this.menuItemSynchronizer.Apply(this.GetCurrentOpenedProject(), menuItemStructure);
            this.LoadMenuStructure();
        }

        /// <summary>
        /// Creates a new folder.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void CreateNewFolder(object obj)
        {
            var root = this.DevicePreviewModel.TopLevelMenuItem;
            var newFolder = MenuItemService.AddFolder(root);
            // The index is set before CreateMenuElementItem, so the stored element already has its
            // final position.
            SetIndexAtLastPosition(newFolder, root);

            this.visualizationEditorService.CreateMenuElementItem(newFolder, root.Id);
        }

        /// <summary>
        /// Do the profile regenerate.
        /// </summary>
        private void DoRegenerateProfile()
        {
            // The structure is built from the project as it is now, then written into the default
            // profile.
            var menuElementItemStructure = this.menuItemService.CreateMenuStructure(this.GetCurrentOpenedProject());

            var visuProfile = this.TryGetDefaultProfile();
            this.visualizationEditorService.UpdateMenuElementItems(visuProfile, menuElementItemStructure);
            this.LoadMenuStructure();
        }

        /// <summary>
        /// Tries the get default profile.
        /// </summary>
        /// <returns>
        /// The profile or null if the profile not exists.
        /// </returns>
        private VisuProfile TryGetDefaultProfile()
        {
            if (this.defaultProfile != null)
            {
                // The handler is removed from the previous instance first, so repeated lookups
                // never leave more than one subscription on old profile objects.
                PropertyChangedEventManager.RemoveHandler(this.defaultProfile, this.ProfileChanged, "Name");
            }

            // The default profile is found by exact name; if none matches, this returns null and
            // no handler is attached.
            this.defaultProfile = this.visualizationEditorService.GetProfiles().FirstOrDefault(profile => profile.Name == DefaultProfileName);
            if (this.defaultProfile != null)
            {
                // A Name change on the profile reloads the menu structure through ProfileChanged.
                PropertyChangedEventManager.AddHandler(this.defaultProfile, this.ProfileChanged, "Name");
            }

            return this.defaultProfile;
        }

        /// <summary>
        /// Profiles the changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ProfileChanged(object sender, PropertyChangedEventArgs e)
        {
            this.LoadMenuStructure();
        }

        /// <summary>
        /// Loads the menu structure.
        /// </summary>
        private void LoadMenuStructure()
        {
            var visuProfile = this.TryGetDefaultProfile();
            // The preview model is replaced as a whole, not updated in place; bindings to the old
            // model's items are dropped.
            this.DevicePreviewModel = new DevicePreviewModel(this.visualizationEditorService.GetMenuItem(visuProfile));
        }

        /// <summary>
        /// Creates the preview property model.
        /// </summary>
        /// <param name="currentSelectedMenuItem">The current selected menu item.</param>
        /// <returns>The preview property model.</returns>
        private PreviewPropertyModel CreatePreviewPropertyModel(MenuItem currentSelectedMenuItem)
        {
            if (currentSelectedMenuItem == null)
            {
                return null;
            }

            // The channel check runs before the folder type check, so a channel always gets the
            // channel model. Any other type gets the base model.
            if (currentSelectedMenuItem.IsChannel)
            {
                return new ChannelPreviewPropertyModel(currentSelectedMenuItem);
            }
            else if (currentSelectedMenuItem.MenuItemType == MenuItemTypes.MenuFolder)
            {
                return new FolderPreviewPropertyModel(currentSelectedMenuItem);
            }
            else
            {
                return new PreviewPropertyModel(currentSelectedMenuItem);
            }
        }

        private bool IsInCurrentProject(IIdObject projectId)
        {
            var projectModel = this.GetCurrentOpenedProject();
            // A missing project or project id counts as a different project.
            if (projectModel == null || projectId == null)
            {
                return false;
            }

            // Ids are compared ordinally and case-insensitively, so ids differing only in letter
            // case count as the same project.
            return projectId.Id.Equals(projectModel.Id.Id, StringComparison.OrdinalIgnoreCase);
        }

        private bool HasDataInClipboard()
        {
            try
            {
                return this.clipboard.HasData(ClipboardFormatString);
            }
            catch (COMException)
            {
                return false;
            }
        }

        private MenuItem GetCopiedMenuItem(CopyMenuItemContainer data)
        {
            // The association target id is reloaded before it is read, so the pasted item uses the
            // stored value rather than a possibly outdated one.
            var menuElementItems = this.visualizationEditorService.GetMenuElementItemById(data.MenuItemId);
            this.visualizationEditorService.ReloadAssociationTargetId(menuElementItems);

            // The pasted item is built without children, with a fresh empty array.
            var menuItem = new MenuItem(menuElementItems.Id, menuElementItems.AssociationTargetId, menuElementItems.Name, new MenuItem[0], menuElementItems.SubType, menuElementItems.Path);

            return menuItem;
        }

        #endregion

        /// <summary>
        /// Marked serializable because this object is stored on the clipboard under
        /// ClipboardFormatString.
        /// </summary>
        [Serializable]
        public class CopyMenuItemContainer
        {
            public IIdObject ProjectId { get; set; }
            public IIdObject MenuItemId { get; set; }
        }
    }
}
