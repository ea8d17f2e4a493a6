/*
 * Shows one user group as a checkable entry for a given user, and IsChecked asks the user service
 * whether that user belongs to the group. Name and Role are copied from the group model once, at
 * construction. The view model watches the user's associated-groups collection and announces
 * IsChecked again whenever that collection changes.
 */
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
namespace Selsatia.Sollemex.Core.Ui.User.ViewModel {
    public class UserGroupViewModel : ValidatableBindableBase, IUserGroupViewModel{
        private readonly IUserGroupModel model;
        private readonly IUserViewModel userViewModel;
        private readonly IUserService userService;

        public UserGroupViewModel(IUserGroupModel model, IUserViewModel userViewModel, IUserService userService){
            this.model = model;
            this.userViewModel = userViewModel;
            this.userService = userService;

            Name = model.EntityName;
            Role = model.Role;
            new CollectionObserverFactory().Observe(this.userService.GetAssociatedGroups(this.userViewModel.Model)).OnChangeDo(args => {
              // The notification is queued at ApplicationIdle priority, so it is raised after
              // pending dispatcher work rather than during the collection change.
              Dispatch.Action(() => this.RaisePropertyChanged(() => IsChecked, RaisePropertyChanged), DispatcherPriority.ApplicationIdle, true);
            }).Register(this);
        }

        public IIdObject Id { get; private set; }
        public string Name { get { return Get<string>(); } private set { Set(value); } }
        public UserRole Role { get { return Get<UserRole>(); } private set { Set(value); } }

        public IUserGroupModel Model{ get { return model; } }
        
        public bool IsChecked{
            get { return userService.IsAssociated(userViewModel.Model, model); }
        }

        public override void Dispose(){
            base.Dispose();
        }

        public T GetModel<T>() where T : class {
            // Returns null when the group model is not of type T.
            return Model as T;
        }
    }
}
