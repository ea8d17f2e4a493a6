/*
 * Code-behind for a user list box that keeps keyboard focus on the selected user and starts
 * renaming for users that were just added. Each selection change queues a background dispatch that
 * focuses the selected item's container, and F2 runs the selected user's rename command. When the
 * bound view model's Users collection gets an item while the enclosing UserManagementView has
 * AddUserWasClicked set, the new user is selected, its rename is queued and the flag is cleared.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Sollemex.LegacyModule.User.View
{
    using Selsatia.Sollemex.CustomControls;
    using Selsatia.Sollemex.Interactivity;

    using Sollemex.LegacyModule.Contracts.Properties;
    using Sollemex.LegacyModule.User.ViewModel;

    /// <summary>
    /// Interaction logic for UserListView.xaml
    /// </summary>
    public partial class UserListView : UserControl
    {
        #region Constructors and Destructors

        public UserListView()
        {
            this.InitializeComponent();
            // Subscribed in the parameterless constructor so that both other constructors, which
            // chain to it, get the focus behavior.
            this.listboxUserNames.SelectionChanged += this.ListboxUserNamesSelectionChanged;
        }

        public UserListView(bool noParentItemSelected)
            : this()
        {
            // The view serves as its own data context here, so no user collection is hooked and
            // the added-user handling never runs.
            this.DataContext = this;
            if (noParentItemSelected)
            {
                this.labelSelectParent.Text = Sollemex.LegacyModule.Contracts.Properties.Resources.UserAndGroupNoParentItemSelected;
            }
        }

        public UserListView(UserListViewModel viewModel)
            : this()
        {
            this.DataContext = viewModel;
            // Hooks the view model's Users collection so that an added user can be selected and
            // renamed.
            viewModel.Users.CollectionChanged += this.UserViewModelCollectionCollectionChanged;
            this.labelSelectParent.Text = string.Empty;
        }

        #endregion

        #region Methods

        private void UserViewModelCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var userManagementView = this.GetVisualParent<UserManagementView>();
            if (userManagementView != null)
            {
                // Collection changes are ignored unless the enclosing UserManagementView has its
                // flag set; without an enclosing view they are ignored as well.
                if (userManagementView.AddUserWasClicked == false)
                {
                    return;
                }

                if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems.Count > 0)
                {
                    var newItem = e.NewItems[0] as UserViewModel;
                    if (newItem != null)
                    {
                        this.listboxUserNames.SelectedItem = newItem;

                        // Rename is deferred to Background priority so that it runs after work the
                        // dispatcher already holds at higher priority, such as layout and
                        // rendering of the newly selected item.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<UserViewModel>(this.ExecuteRenameCommand), newItem);
                    }
                }

                // Cleared for any action, including changes other than Add, so one click handles
                // at most one collection change.
                userManagementView.AddUserWasClicked = false;
            }
        }

        private void ExecuteRenameCommand(UserViewModel userViewModel)
        {
            userViewModel.RenameUserCommand.Execute(null);
        }

        private void ListboxUserNamesKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.F2)
            {
                return;
            }

            var currentSelectedItem = this.listboxUserNames.SelectedItem as UserViewModel;
            if (currentSelectedItem != null)
            {
                this.ExecuteRenameCommand(currentSelectedItem);
            }
        }

        private void ListboxUserNamesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(this.SetFocusOfCurrentSelectedItem));
        }

        private void SetFocusOfCurrentSelectedItem()
        {
            if (this.listboxUserNames.SelectedItem != null)
            {
                // ContainerFromItem returns null for an item without a generated container, so
                // focus is only set when a container exists.
                var focusableElement = (ListBoxItem)this.listboxUserNames.ItemContainerGenerator.ContainerFromItem(this.listboxUserNames.SelectedItem);
                if (focusableElement != null)
                {
                    focusableElement.Focus();
                }
            }
        }

        #endregion
    }
}
