/*
 * Code-behind for a tree with a users node and a groups node that feeds the selected item into
 * IUserManagementViewModel and adds keyboard shortcuts for groups. Ctrl+D, F2 and Delete look up
 * the selected group in the view model's Groups by its id and run its duplicate, rename-panel or
 * delete command. The add-group and add-user menu clicks only set flags; the next group or user
 * collection change reads a flag to select the new item and start its rename or create its
 * association, then clears it. Group containers are rescanned after every group change so that
 * their keyboard focus updates the selected item.
 */
namespace Sollemex.LegacyModule.User.View
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.CustomControls;
    using Selsatia.Sollemex.Interactivity;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    using Sollemex.LegacyModule.User.ViewModel;

    /// <summary>
    /// Interaction logic for UserManagementView.xaml
    /// </summary>
    public partial class UserManagementView : UserControl
    {
        #region Readonly Fields

        /// <summary>
        ///   The group tree view items.
        /// </summary>
        private readonly List<SelsatiaTreeViewItem> groupTreeViewItems;

        /// <summary>
        ///   The user management view model.
        /// </summary>
        private readonly IUserManagementViewModel userManagementViewModel;

        #endregion
        #region Fields

        /// <summary>
        ///   The add group was clicked flag.
        /// </summary>
        private bool addGroupWasClicked;

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementView"/> class.
        /// </summary>
        public UserManagementView()
        {
            this.groupTreeViewItems = new List<SelsatiaTreeViewItem>();
            this.InitializeComponent();

            // The bindings sit on the whole tree, so each handler first checks that the selected
            // item is a GroupViewModel; any other selection does nothing.
            this.treeviewGroups.InputBindings.Add(new KeyBinding(new RelayCommand(this.DuplicateGroup), Key.D, ModifierKeys.Control));
            this.treeviewGroups.InputBindings.Add(new KeyBinding(new RelayCommand(this.RenameGroup), Key.F2, ModifierKeys.None));
            this.treeviewGroups.InputBindings.Add(new KeyBinding(new RelayCommand(this.DeleteGroup), Key.Delete, ModifierKeys.None));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementView"/> class.
        /// </summary>
        /// <param name="viewModelIncarnator">
        /// The view model incarnator.
        /// </param>
        public UserManagementView(IUserManagementViewModelIncarnator viewModelIncarnator)
            : this()
        {
            this.addGroupWasClicked = false;
            this.AddUserWasClicked = false;

            this.DataContext = viewModelIncarnator;
            viewModelIncarnator.ViewModel.Groups.CollectionChanged += this.GroupViewModelCollectionCollectionChanged;
            viewModelIncarnator.ViewModel.Users.CollectionChanged += this.UserViewModelCollectionChanged;
            this.userManagementViewModel = viewModelIncarnator.ViewModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Public so that UserListView can read and clear it from its own handler; it is set by the
        /// add-user menu click and reset by whichever handler consumes it.
        /// </summary>
        public bool AddUserWasClicked { get; set; }

        #endregion

        #region Methods

        private void DuplicateGroup(object param)
        {
            // The Groups indexer is keyed by the selected group's Id.Id, and the command runs only
            // when its CanExecute allows it for the key binding's parameter.
            if (this.treeviewGroups.SelectedItem is GroupViewModel 
                && this.userManagementViewModel.Groups[((GroupViewModel)this.treeviewGroups.SelectedItem).Id.Id].DuplicateCommand.CanExecute(param))
            {
                this.userManagementViewModel.Groups[((GroupViewModel)this.treeviewGroups.SelectedItem).Id.Id].DuplicateCommand.Execute(param);
            }
        }

        private void DeleteGroup(object param)
        {
            if (this.treeviewGroups.SelectedItem is GroupViewModel 
                && this.userManagementViewModel.Groups[((GroupViewModel)this.treeviewGroups.SelectedItem).Id.Id].DeleteCommand.CanExecute(param))
            {
                this.userManagementViewModel.Groups[((GroupViewModel)this.treeviewGroups.SelectedItem).Id.Id].DeleteCommand.Execute(param);
            }
        }

        private void RenameGroup(object param)
        {
            // Unlike duplicate and delete, the rename panel command is executed without a
            // CanExecute check.
            if (this.treeviewGroups.SelectedItem is GroupViewModel)
            {
                this.userManagementViewModel.Groups[((GroupViewModel)this.treeviewGroups.SelectedItem).Id.Id].OpenRenamePanel.Execute(param);
            }
        }

        private void TreeviewGroupsSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // When the new selection is itself a tree container, the view model gets its
            // DataContext; items generated from data arrive as the data item and pass through
            // unchanged.
            if (e.NewValue is TreeViewItem)
            {
                this.userManagementViewModel.SelectedItem = ((TreeViewItem) e.NewValue).DataContext;
            }
            else
            {
                this.userManagementViewModel.SelectedItem = e.NewValue;
            }
        }

        /// <summary>
        /// The _group view model collection collection changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void GroupViewModelCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Queued before the flag check so that every group change, not only menu additions,
            // rescans the group containers, which may not exist yet when this event fires.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(this.SubscribeMouseEventsForGroupItems));

            if (this.addGroupWasClicked == false)
            {
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems.Count > 0)
            {
                var newItem = e.NewItems[0] as GroupViewModel;
                if (newItem != null)
                {
                    ((ObservableCollection<object>)this.treeviewGroups.SelectedItems).Add(newItem);
                    // The new group joins the tree's selection first; its rename is queued so that
                    // a container can exist by the time ExecuteRenameGroupCommand looks for it.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<GroupViewModel>(this.ExecuteRenameGroupCommand), newItem);
                }
            }

            // Reset for any action, so a menu click covers only the next group change.
            this.addGroupWasClicked = false;
        }

        /// <summary>
        /// The _user view model collection changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void UserViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.AddUserWasClicked == false)
            {
                return;
            }

            // When either root node is selected the method returns before the flag is reset, so
            // the flag stays set for the next user change.
            if (this.treeViewItemUsers.IsSelected || this.treeViewItemGroups.IsSelected)
            {
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems.Count > 0)
            {
                var newItem = e.NewItems[0] as UserViewModel;
                if (newItem != null)
                {
                    // The association command runs before the new user joins the tree's selection.
                    newItem.CreateAssociationCommand.Execute(null);
                    ((ObservableCollection<object>)this.treeviewGroups.SelectedItems).Add(newItem);
                }
            }

            this.AddUserWasClicked = false;
        }

        /// <summary>
        /// The _subscribe mouse events for group items.
        /// </summary>
        private void SubscribeMouseEventsForGroupItems()
        {
            // Every container hooked by the last scan is unhooked and the list rebuilt, so a
            // repeated rescan never leaves a container with two handlers.
            foreach (var groupTreeViewItem in this.groupTreeViewItems)
            {
                groupTreeViewItem.PreviewGotKeyboardFocus -= this.SelsatiaTreeViewItemPreviewGotKeyboardFocus;
            }

            this.groupTreeViewItems.Clear();

            // Only SelsatiaTreeViewItem containers currently in the visual tree under the groups
            // node are hooked; a group without a generated container is skipped until the next
            // rescan.
            foreach (var selsatiaTreeViewItem in this.treeViewItemGroups.GetVisualChildren<SelsatiaTreeViewItem>())
            {
                selsatiaTreeViewItem.PreviewGotKeyboardFocus += this.SelsatiaTreeViewItemPreviewGotKeyboardFocus;
                this.groupTreeViewItems.Add(selsatiaTreeViewItem);
            }
        }

        private void SelsatiaTreeViewItemPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Setting null first makes focusing the already selected item still reach the view
            // model as a change from null to that item.
            this.userManagementViewModel.SelectedItem = null;
            this.userManagementViewModel.SelectedItem = ((SelsatiaTreeViewItem)sender).DataContext;
        }

        private void ExecuteRenameGroupCommand(GroupViewModel groupViewModel)
        {
            // The matching container is selected if one exists; the rename command runs either
            // way.
            foreach (var selsatiaTreeViewItem in this.treeViewItemGroups.GetVisualChildren<SelsatiaTreeViewItem>())
            {
                if (selsatiaTreeViewItem.DataContext == groupViewModel)
                {
                    selsatiaTreeViewItem.IsSelected = true;
                    break;
                }
            }

            groupViewModel.RenameGroupCommand.Execute(null);
        }

        private void UserControlUserManagementViewInitialized(object sender, EventArgs e)
        {
            // Loaded outranks Background in the dispatcher, so the users node is selected and the
            // selection handler hooked before the administrator is selected.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(this.SelectUserTreeItem));
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(this.SelectUserAdministrator));
        }

        private void SelectUserTreeItem()
        {
            this.treeViewItemUsers.IsSelected = true;
            this.treeviewGroups.SelectedItemChanged += this.TreeviewGroupsSelectedItemChanged;
            // Scans here because groups present at startup raise no collection change that would
            // trigger the rescan.
            this.SubscribeMouseEventsForGroupItems();
        }

        private void SelectUserAdministrator()
        {
            this.userManagementViewModel.SelectUserAdministrator();
        }

        private void MenuItemaddGroupClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only the flag is set; GroupViewModelCollectionCollectionChanged acts on it when the
            // new group arrives.
            this.addGroupWasClicked = true;
        }

        private void MenuItemaddUserClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.AddUserWasClicked = true;
        }

        #endregion

        private void TreeViewItemUsersOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The sender's DataContext, not the clicked element, becomes the selected item.
            this.userManagementViewModel.SelectedItem = ((SelsatiaTreeViewItem)sender).DataContext;
        }

        private void TreeViewItemGroupsGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Ignores focus events that bubble up from group items; only focus landing on the
            // groups node itself is redirected.
            if (e.OriginalSource != this.treeViewItemGroups)
            {
                return;
            }

            // Moving from the users node steps into the first group; from elsewhere focus returns
            // to the users node. Nothing is focused if no group container exists.
            if (e.OldFocus == this.treeViewItemUsers)
            {
                foreach (var firstGroupItem in this.treeViewItemGroups.GetVisualChildren<SelsatiaTreeViewItem>())
                {
                    firstGroupItem.Focus();
                    break;
                }
            }
            else
            {
                this.treeViewItemUsers.Focus();
            }
        }
    }
}
