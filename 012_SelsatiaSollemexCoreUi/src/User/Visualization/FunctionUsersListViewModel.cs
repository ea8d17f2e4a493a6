/*
 * Lists every user of the user service for one function. Each user is wrapped in a user function
 * view model bound to that function, and the wrappers are shown through a filtered, sorted
 * collection view with two counters. SetCurrentFunction builds the synced wrapper collection and
 * the default view over it. It also observes both the view and the function's associated users,
 * and each observer only announces its counter again. The view shows visible users ordered by
 * SmartIndex.
 */
using System.Linq;
using System.Linq.Expressions;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
namespace Selsatia.Sollemex.Core.Ui.User.Visualization {
    public class FunctionUsersListViewModel : NotifyBindableBase, IFunctionUsersListViewModel{
        private readonly IFunctionModel functionModel;
        private readonly IUserService userService;
        private readonly IFunctionService functionService;
        private readonly System.Func<IUserModel, IUserFunctionViewModel> userFunctionViewModelCreator;

        private System.Lazy<System.Windows.Data.ListCollectionView> functionUsersCollectionView;
        private IObservableCollection<IUserFunctionViewModel> users;
        private IObservableCollection<IUserModel> associatedUsers;

        public FunctionUsersListViewModel(IFunctionModel functionModel, IUserService userService, IFunctionService functionService, System.Func<IUserModel, IUserFunctionViewModel> userFunctionViewModelCreator) {
            this.functionModel = functionModel;
            this.userService = userService;
            this.functionService = functionService;
            this.userFunctionViewModelCreator = userFunctionViewModelCreator;

            // Passes the constructor argument here, while new wrappers take their function from
            // the functionModel field; at this point both hold the same object.
            SetCurrentFunction(functionModel);
        }

        public int AllUsersCount{
            // Counts through the view, so only users that pass the IsVisible filter are included;
            // for example, five users with two hidden give three.
            get { return FunctionUsers.Count; }
        }

        public int AccessedUsersCount{
            // Enumerates the function's associated users on each read.
            get { return associatedUsers.Count(); }
        }

        /// <summary>
        /// Null until SetCurrentFunction has created the lazy view.
        /// </summary>
        public System.Windows.Data.ListCollectionView FunctionUsers{ get { return functionUsersCollectionView?.Value; } }

        private void SetCurrentFunction(IFunctionModel function){
            users = SyncedViewModelCollection<IUserModel, IUserFunctionViewModel>.Create(
                models: userService.Users,
                createViewModel: CreateAndInitUserFunctionViewModel,
                belongsToModel: delegate(IUserFunctionViewModel userViewModel, IUserModel userModel) { return userModel.Id.Equals(userViewModel.Id); });

            functionUsersCollectionView = new System.Lazy<System.Windows.Data.ListCollectionView>(() => { return System.Windows.Data.CollectionViewSource.GetDefaultView(users) as System.Windows.Data.ListCollectionView; });
            // Reading FunctionUsers here creates the default view at once.
            new CollectionObserverFactory().Observe(FunctionUsers).OnChangeDo(OnUsersChanged).Register(this);

            associatedUsers = functionService.GetAssociatedUsers(function);
            new CollectionObserverFactory().Observe(associatedUsers)
                .OnChangeDo(OnAssociatedUsersChanged)
                .Register(this);

            var functionUsersList = FunctionUsers;
            functionUsersList.Filter = FilterMethod;
            // Sorts by the SmartIndex property path on each wrapper.
            functionUsersList.SortDescriptions.Add(new System.ComponentModel.SortDescription("SmartIndex", System.ComponentModel.ListSortDirection.Ascending));
        }

        private IUserFunctionViewModel CreateAndInitUserFunctionViewModel(IUserModel model){
            var userViewModel = userFunctionViewModelCreator(model);
            userViewModel.SetFunction(functionModel);
            return userViewModel;
        }

        private void OnUsersChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs obj){
            RaisePropertyChanged(nameof(AllUsersCount));
        }

        private void OnAssociatedUsersChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs obj){
            RaisePropertyChanged(nameof(AccessedUsersCount));
        }

        private bool FilterMethod(object item){
            // A null item is hidden.
            return ((IUserFunctionViewModel)item)?.IsVisible ?? false;
        }
    }
}
