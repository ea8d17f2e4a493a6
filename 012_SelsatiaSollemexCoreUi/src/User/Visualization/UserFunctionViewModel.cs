/*
 * Shows one user's access to one function. IsChecked tells whether the user is among the
 * function's associated users. IsEnabled tells whether that access may be changed, and it is false
 * once any of the user's groups has the Administrator role. SetFunction selects the function and
 * keeps IsChecked in step with its associated users. IsEnabled is computed lazily and, after first
 * use, again whenever the user's groups change. The command forwards a new access state to the
 * user service.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;

using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
namespace Selsatia.Sollemex.Core.Ui.User.Visualization {
    public class UserFunctionViewModel : NotifyBindableBase, IUserFunctionViewModel{
        private readonly IFunctionService functionService;
        private readonly IUserModel userModel;
        private IFunctionModel functionModel;
        /// <summary>
        /// Holds only the observer for the current function's associated users, so SetFunction can
        /// drop it whenever the function changes.
        /// </summary>
        private readonly IWeakEventListenerHost associatedUsersObserver = new WeakEventListenerHost();

        private System.Lazy<bool> isEnabled;
        private IObservableCollection<IUserGroupModel> userGroups;

        public UserFunctionViewModel(IUserModel userModel, IFunctionService functionService, IUserService userService){
            this.userModel = userModel;
            this.functionService = functionService;
            // The smart index reads the user's value for sorting, and values written to it are
            // discarded.
            SmartIndex = new SmartIndex(() => userModel.SmartIndex, ignore => { });
            PropertyObserverFactory.CreateStatic(userModel, nameof(IUserModel.EntityName), userModelUpdated => { RaisePropertyChanged(nameof(Name)); }).Register(this);

            // The group observer is registered on the first IsEnabled read, so userGroups is set
            // before CheckCanChangeAccessToFunction or UpdateIsEnabled can use it.
            isEnabled = new System.Lazy<bool>(() =>{
                userGroups = userService.GetAssociatedGroups(userModel);
                new CollectionObserverFactory().Observe(userGroups).OnChangeDo(_ => UpdateIsEnabled()).Register(this);
                return CheckCanChangeAccessToFunction();
            });

            // A parameter that is not a bool reaches the service as null, and the function used is
            // whichever SetFunction set last.
            ChangeFunctionAccessCommand = new RelayCommand(args => userService.ChangeFunctionAssociation(this.userModel, functionModel, args as bool?));
        }

        public string Name{ get { return userModel.EntityName; } }

        public bool IsChecked{ get { return Get<bool>(); } set { Set(value); } }

        public bool IsEnabled { get { return isEnabled.Value; } }
        public bool IsVisible { get { return userModel.IsVisible; } }
        public IIdObject Id{ get { return userModel.Id; } }
        public ISmartIndex SmartIndex { get; }
        public System.Windows.Input.ICommand ChangeFunctionAccessCommand { get; }

        public void SetFunction(IFunctionModel function) { 
            functionModel = function;

            var associatedUsers = functionService.GetAssociatedUsers(function);

            // Disposes the previous function's observer, so changes to an old function's users no
            // longer update IsChecked.
            associatedUsersObserver?.WeakEventListenerCollection.DisposeItemsAndClear();
            new CollectionObserverFactory().Observe(associatedUsers).OnChangeDo(_ => UpdateIsCheckedProperty(associatedUsers)).Register(associatedUsersObserver);
            
            UpdateIsCheckedProperty(associatedUsers);
        }

        private void UpdateIsEnabled(){
            var canChangeAccessToFunction = CheckCanChangeAccessToFunction();

            // Swaps in a constant lazy only when the result has changed. For example, a user who
            // joins an Administrator group turns true into false, and IsEnabled is raised.
            if (isEnabled.IsValueCreated && isEnabled.Value != canChangeAccessToFunction){
                isEnabled = new System.Lazy<bool>(() => canChangeAccessToFunction);
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        private bool CheckCanChangeAccessToFunction(){
            // A user in any group with the Administrator role yields false; an empty group list
            // yields true.
            var isNotAdministrator = userGroups.Any(group => group.Role.Equals(UserRole.Administrator)) == false;
            return isNotAdministrator;
        }

        private void UpdateIsCheckedProperty(IObservableCollection<IUserModel> associatedUsers){
            IsChecked = IsAssociated(associatedUsers);
        }

        private bool IsAssociated(System.Collections.Generic.IEnumerable<IUserModel> associatedUsers){
            // Matches the user by id.
            return associatedUsers.Any(user => user.Id.Equals(userModel.Id));
        }
    }
}
