/*
 * Represents one function in the access tree and shows whether the currently selected user is
 * associated with it. On creation it fetches the function's associated users and computes
 * HasAccess. It keeps HasAccess current from two sources: changes to that user collection and
 * changes of the selected user. Display name and smart index follow the function model through
 * property observers. The ChangeFunctionsAccess command asks the user service to flip the selected
 * user's association; HasAccess itself is changed only by the observers.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.VisuAccess;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.VisuAccess
{
    public class VisuUserFunctionAccessViewModel : NotifyBindableBase, IVisuUserFunctionAccessViewModel
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(VisuUserFunctionAccessViewModel));

        /// <summary>
        /// True when the list is non-null and holds a user whose Id.Id equals the selected user's;
        /// for example, added items [A, B] with B selected give true.
        /// </summary>
        private static readonly Func<IVisuUserSelectionObserver, System.Collections.Generic.IEnumerable<IUserModel>, bool> VerifyHasAccess =
            (observer, users) => users != null && users.Any(user => user.Id.Id.Equals(observer.SelectedUser?.Id.Id));

        private readonly IVisuUserSelectionObserver visuUserSelectionObserver;
        private readonly IFunctionService functionService;
        private readonly IUserService userService;

        public VisuUserFunctionAccessViewModel(IFunctionModel functionModel, int treelevel, IVisuUserSelectionObserver visuUserSelectionObserver,
            IFunctionService functionService, IUserService userService)
        {
            Model = functionModel;
            this.visuUserSelectionObserver = visuUserSelectionObserver;
            this.functionService = functionService;
            this.userService = userService;

            // The setter lambda does nothing, so the index cannot be written back to the model
            // through this view model.
            SmartIndex = new SmartIndex(() => functionModel.SmartIndex, _ => { });
            DisplayName = functionModel.EntityName;
            IsVisible = true;
            TreeLevel = treelevel;
            Initialize();
            ChangeFunctionsAccess = new RelayCommand(_ => ExecuteFunctionAccessChange(), false);
        }

        public ICommand ChangeFunctionsAccess { get; }

        public IFunctionModel Model { get; }

        public bool HasAccess
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsVisible
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        public Universal.Interfaces.ISmartIndex SmartIndex
        {
            get => Get<Universal.Interfaces.ISmartIndex>();
            protected set => Set(value);
        }

        public string DisplayName
        {
            get => Get<string>();
            protected set => Set(value);
        }

        public bool IsTreeItemSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsTreeItemExpanderExpanded
        {
            get => Get<bool>();
            set => Set(value);
        }

        public int TreeLevel { get; }
        public bool IsSelectable => true;

        private void Initialize()
        {
            // The returned collection is captured and reused by the selected-user observer below,
            // so both paths check the same instance.
            IObservableCollection<IUserModel> associatedUsers = functionService.GetAssociatedUsers(Model);
            new CollectionObserverFactory()
                .Observe(associatedUsers)
                .OnChangeDo(OnAssociatedUsersChanged)
                .Register(this);

            HasAccess = VerifyHasAccess(visuUserSelectionObserver, associatedUsers);

            // When a different user is selected, access is recomputed against the whole captured
            // collection, not just the recent changes.
            PropertyObserverFactory.CreateStatic(visuUserSelectionObserver, () => visuUserSelectionObserver.SelectedUser,
                (observer) => HasAccess = VerifyHasAccess(observer, associatedUsers)).Register(this);

            ObserveModelProperties();
        }

        private void ObserveModelProperties()
        {
            PropertyObserverFactory.CreateStatic(Model, () => Model.SmartIndex, updatedModel =>
                SmartIndex = new SmartIndex(() => updatedModel.SmartIndex, _ => { }))
                .Register(this);

            PropertyObserverFactory.CreateStatic(Model, () => Model.EntityName, updatedModel => DisplayName = updatedModel.EntityName).Register(this);
        }

        private void OnAssociatedUsersChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            // Add and Remove look only at the changed items: Add sets true if the selected user
            // was added, Remove sets false if the selected user was removed, and changes that
            // concern other users leave HasAccess as it is.
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (VerifyHasAccess(visuUserSelectionObserver, eventArgs.NewItems.OfType<IUserModel>()) && !HasAccess)
                    {
                        HasAccess = true;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (VerifyHasAccess(visuUserSelectionObserver, eventArgs.OldItems.OfType<IUserModel>()) && HasAccess)
                    {
                        HasAccess = false;
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset carries no item lists, so the associated users are fetched from the
                    // service again.
                    HasAccess = VerifyHasAccess(visuUserSelectionObserver, functionService.GetAssociatedUsers(Model));
                    break;
                // Replace and Move are only logged, so they never change HasAccess.
                default:
                    Log.Debug($"The collection event {eventArgs.Action} is not recognized.");
                    break;
            }
        }

        private void ExecuteFunctionAccessChange()
        {
            // Passing !HasAccess requests the opposite of the current state; for example, with
            // HasAccess false the selected user becomes associated with the function.
            userService.ChangeFunctionAssociation(visuUserSelectionObserver.SelectedUser, Model, !HasAccess);
        }
    }
}
