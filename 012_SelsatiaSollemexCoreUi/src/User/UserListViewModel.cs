/*
 * Keeps a collection of user view models in step with the user service's users and shows them
 * through a lazily fetched collection view. The view hides users that are not visible, groups them
 * by header name, and sorts installers first, then admins, then by index. Init builds the synced
 * collection, the view and a change observer, so it must run before SelectDefault, DeleteUser or
 * the view are used. Adding and deleting first ask every user management actor. A newly added user
 * comes back through the change handler, which selects it and queues focus on its name box.
 */
namespace Selsatia.Sollemex.Core.Ui.User
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows.Data;
  using Core.Contracts.Navigation;
  using Core.Contracts.User;
  using Core.Contracts.User.Model;
  using Core.Contracts.User.Service;
  using Core.Contracts.User.ViewModel;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess;
  using Selsatia.Sollemex.Universal.Collections;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Selsatia.Sollemex.Universal.Mvvm;
  using Sollemex.Core.Contracts;
  using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

  public class UserListViewModel : NotifyBindableBase, IUserListViewModel
  {
    private readonly IUserService userService;

    private readonly Func<IUserModel, IUserViewModel> createUserViewModel;

    private readonly IFocusSelectionBuffer focusSelectionBuffer;

    private readonly IRepositoryFactory repositoryFactory;

    private readonly IEnumerable<IUserManagementActor> userManagementActors;

    private readonly IVisuUserSelectionObserver visuUserSelectionObserver;

    private readonly IDisposer disposer;

    private readonly IUserRestriction userRestriction;

    /// <summary>
    /// Lazy, so the default view is only fetched on first access; it is null until Init runs, so
    /// UsersCollectionView returns null before then.
    /// </summary>
    private Lazy<ListCollectionView> userCollectionView;

    /// <summary>
    /// Set by AddUser just before the user is created, so the change handler selects and focuses
    /// the next added view model, then clears it.
    /// </summary>
    private bool focusAddedUser;

    /// <summary>
    /// Number of users whose model is visible, refreshed in Init and on every collection change;
    /// CanAddUser compares it with MaxUserCount, so hidden users do not count toward the limit.
    /// </summary>
    private int visibleUserCount;

    public UserListViewModel(IUserService userService, Func<IUserModel, IUserViewModel> createUserViewModel, IFocusSelectionBuffer focusSelectionBuffer, IRepositoryFactory repositoryFactory, IEnumerable<IUserManagementActor> userManagementActors, IVisuUserSelectionObserver visuUserSelectionObserver, IVisuUserAccessListViewModel visuUserAccessListViewModel, IDisposer disposer, IUserRestriction userRestriction)
    {
      this.userService = userService;
      this.createUserViewModel = createUserViewModel;
      this.focusSelectionBuffer = focusSelectionBuffer;
      this.repositoryFactory = repositoryFactory;
      this.userManagementActors = userManagementActors;
      this.visuUserSelectionObserver = visuUserSelectionObserver;
      this.disposer = disposer;
      this.userRestriction = userRestriction;
    }

    public IObservableCollection<IUserViewModel> Users
    {
      get => this.Get<IObservableCollection<IUserViewModel>>();

      private set
      {
        this.Set(value);
        // The view is derived from the collection, so bindings on UsersCollectionView are told to
        // re-read it as well.
        this.RaisePropertyChanged("UsersCollectionView");
      }
    }

    public ListCollectionView UsersCollectionView => this.userCollectionView?.Value;

    public IUserViewModel SelectedItem
    {
      get => this.Get<IUserViewModel>();

      set
      {
        // The outgoing item refreshes its detail view before the switch, and the incoming one
        // after it is stored.
        this.SelectedItem?.UpdateDetailView();

        this.visuUserSelectionObserver.SelectedUser = value?.Model;

        this.Set(value);
        value?.UpdateDetailView();
      }
    }

    public void Init()
    {
      // The third argument pairs a view model with a model by Id, so the synced collection can
      // match items when the service's user list changes.
      var userViewModels = SyncedViewModelCollection<IUserModel, IUserViewModel>.Create(
        this.userService.Users,
        this.createUserViewModel,
        (userViewModel, userModel) => userModel.Id.Equals(userViewModel.Id));

      this.userCollectionView = new Lazy<ListCollectionView>(() => CollectionViewSource.GetDefaultView(userViewModels) as ListCollectionView);
      this.Users = userViewModels;

      this.UpdateVisibleUserCount();

      var observer = new CollectionObserverFactory();
      observer.Observe(this.Users)
        .OnChangeDo(this.OnNewUserViewModel)
        .Register(this);

      var view = this.UsersCollectionView;
      // Items without a model or with an invisible model are filtered out of the view but stay in
      // Users.
      view.Filter = this.FilterMethod;
      view.GroupDescriptions.Add(new PropertyGroupDescription("GroupHeaderName"));
      // Descending on the flags puts true before false, so installers come first, then admins,
      // then the rest by SmartIndex ascending.
      view.SortDescriptions.Add(new SortDescription("Model.IsUserInstaller", ListSortDirection.Descending));
      view.SortDescriptions.Add(new SortDescription("Model.IsUserAdmin", ListSortDirection.Descending));
      view.SortDescriptions.Add(new SortDescription("SmartIndex", ListSortDirection.Ascending));
    }

    public void AddUser()
    {
      // All stops at the first actor that refuses, so later actors are not asked; with no actors
      // registered, All returns true and the user is created.
      if (this.userManagementActors.All(uma => uma.RequestAddUser()))
      {
        this.focusAddedUser = true;

        this.userService.CreateAndSaveUser();
      }
    }

    public bool CanAddUser()
    {
      return this.visibleUserCount < this.userRestriction.MaxUserCount;
    }

    public void SelectDefault()
    {
      if (this.SelectedItem == null)
      {
        this.SelectedItem = this.userCollectionView.Value.OfType<IUserViewModel>().FirstOrDefault();
      }
    }

    public void DeleteUser()
    {
      if (this.SelectedItem != null)
      {
        using (var repository = this.repositoryFactory.CreateRepository())
        {
          // The selection is checked again after the actors have answered, and the delete and save
          // use the same repository the actors were given.
          if (this.userManagementActors.All(uma => uma.RequestDeleteUser(repository)) && this.SelectedItem != null)
          {
            var deletedUser = this.SelectedItem.Model;
            this.userService.UserDelete(deletedUser, repository);
            repository.SaveChanges("ChangeLogDeleteUser", new LocalizationElement(deletedUser.EntityName, false));

            // After a delete, the last item of the filtered, sorted view is selected; if the view
            // is empty, the selection is left as it was.
            if (this.UsersCollectionView.Count > 0)
            {
              this.SelectedItem = this.UsersCollectionView.GetItemAt(this.UsersCollectionView.Count - 1) as IUserViewModel;
            }
          }
        }
      }
    }

    public bool CanDeleteUser()
    {
      return this.SelectedItem != null && this.SelectedItem.Model.IsDeletable;
    }

    public void SelectById(IIdObject itemToSelect)
    {
      // If no user matches, SelectedItem becomes null, but the id is still handed to the focus
      // buffer.
      this.SelectedItem = this.Users.FirstOrDefault(r => r.Id.Equals(itemToSelect));
      this.focusSelectionBuffer.Id = itemToSelect;
    }

    public void Detach()
    {
      // The collection is read before this object is disposed; its view models are then disposed
      // as a tree.
      var userViewModels = this.Users;
      this.Dispose();
      this.disposer.DisposeTree(userViewModels);
      this.visuUserSelectionObserver.SelectedUser = null;
      this.visuUserSelectionObserver.Dispose();
    }

    private void UpdateVisibleUserCount()
    {
      this.visibleUserCount = this.Users.Count(user => user.Model.IsVisible);
    }

    private bool FilterMethod(object obj)
    {
      if (!(obj is IUserViewModel userViewModel))
      {
        return false;
      }

      return userViewModel.Model != null && userViewModel.Model.IsVisible;
    }

    private void OnNewUserViewModel(NotifyCollectionChangedEventArgs args)
    {
      // Only the first new item counts, and only while an AddUser is pending; clearing the flag
      // stops later additions from taking the selection.
      if (args.NewItems?.OfType<IUserViewModel>().FirstOrDefault() is IUserViewModel userViewModel && this.focusAddedUser)
      {
        this.SelectedItem = userViewModel;
        this.focusSelectionBuffer.Id = userViewModel.Model.Id;
        this.focusSelectionBuffer.ElementName = "TextBoxNameOfSelectedItems";
        this.focusAddedUser = false;
      }

      // Runs for every kind of change, including removals, so CanAddUser sees the current visible
      // count.
      this.UpdateVisibleUserCount();
    }
  }
}
