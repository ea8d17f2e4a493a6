/*
 * Assistant step for users that counts as completed once at least one visible user has a non-empty
 * password. Attach sets up watchers on the user service's Users collection and on each user's
 * Password property, then runs the check once. Detach clears the weak listeners and drops the
 * property watcher. Every change re-runs the check, which updates IsCompleted and publishes
 * AssistantStepCompletionChangedEvent only when the value flips.
 */
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using Selsatia.Sollemex.Universal.Infrastructure.Assistant;
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.User.Model;

namespace Selsatia.Sollemex.Core.Ui.Assistant.Steps.User
{
    internal class AssistantUserStep : NotifyBindableBase, IAssistantUserStep
    {
        private readonly IAssistant assistant;
        private readonly IUserService userService;
        private readonly IEventAggregator eventAggregator;
        private readonly IUserListViewModel userListViewModel;
        /// <summary>
        /// Watcher over the Password property of the service's users; it is set by Attach and
        /// cleared again by Detach.
        /// </summary>
        private ISynchronizedObservedPropertyCollection<IUserModel> observer;
        public string CompletionRestrictionAdvice { get; } = Resources.Resources.AssistantStepRequiresCompletionContentUser;
        public string IntroductionVideoSource { get; } = "IntroductionUser.mp4";
        public string IntroductionTitle { get; } = Resources.Resources.AssistantIntroductionDialogTitleUser;
        public string IntroductionDescription { get; } = Resources.Resources.AssistantIntroductionDialogDescriptionUser;

        public AssistantUserStep(IAssistant assistant, 
            IUserService userService,
            IEventAggregator eventAggregator,
            IUserListViewModel userListViewModel)
        {
            this.assistant = assistant;
            this.userService = userService;
            this.eventAggregator = eventAggregator;
            this.userListViewModel = userListViewModel;
        }

        public string Header => Resources.Resources.AssistantStepHeaderUser;
        public string Name => "User";
        public string ViewName => "AssistantUserContainerView";
        public string PurposeText => Resources.Resources.AssistantUserStepPurpose;

        /// <summary>
        /// Stored through the base class's named property store under "IsCompleted"; only
        /// CheckVisibleUsersForPassword changes it.
        /// </summary>
        public bool IsCompleted
        {
            get { return this.Get<bool>("IsCompleted"); }
            private set { this.Set(value, "IsCompleted"); }
        }

        public bool IsNecessary => true;
        public string CompletionRestrictionAdviceHeader => Resources.Resources.AssistantStepRequiresCompletionHeaderUser;

        public void Show()
        {
            this.assistant.Show(this, false);
        }

        public void Attach()
        {
            this.ObserveUsers();
        }

        public void Detach()
        {
            this.WeakEventListenerCollection.Clear();
            this.observer = null;
        }

        /// <summary>
        /// Finds the first user whose Id's inner Id equals selectedItemId; currentLevelId is not
        /// used. A null selectedItemId, or a user whose Id or inner Id is null, never matches, so
        /// nothing is selected in that case.
        /// </summary>
        public void NavigateAndSelect(string currentLevelId, string selectedItemId = null)
        {
            IUserModel selectedUser =
                this.userService.Users.FirstOrDefault(
                    userModel => userModel.Id?.Id?.Equals(selectedItemId) == true);

            if (selectedUser != null)
            {
                this.userListViewModel.SelectById(selectedUser.Id);
            }
        }

        /// <summary>
        /// The password watcher is created first and the collection watcher second, and the direct
        /// check runs last so IsCompleted reflects the users already present instead of waiting for
        /// a change.
        /// </summary>
        private void ObserveUsers()
        {
            this.ObservePasswordProperties();
            this.ObserveUserCollection();
            this.CheckVisibleUsersForPassword();
        }

        private void ObserveUserCollection()
        {
            var observerFactory = new CollectionObserverFactory();

            observerFactory
                .Observe(this.userService.Users)
                .OnChangeDo(_ => this.CheckVisibleUsersForPassword())
                .Register(this);
        }

        private void ObservePasswordProperties()
        {
            this.observer = SynchronizedObservedPropertyCollectionFactory.CreateStatic(this.userService.Users,
                "Password",
                _ => this.CheckVisibleUsersForPassword());
        }

        /// <summary>
        /// Re-evaluated after every observed change, so it must stay cheap and must not depend on
        /// which user changed.
        /// </summary>
        private void CheckVisibleUsersForPassword()
        {
            // True when any user the service reports as visible has a password that is neither
            // null nor empty. For example, two visible users without passwords give false, and a
            // hidden user with a password still gives false.
            var oldIsCompleted = this.userService.GetUserBy(user => user.IsVisible).Any(user => !string.IsNullOrEmpty(user.Password));

            // Publishing only on a real change keeps repeated collection or password events from
            // re-announcing the same state; the null-conditional skips publishing when no
            // aggregator was injected.
            if (oldIsCompleted != this.IsCompleted)
            {
                this.IsCompleted = oldIsCompleted;
                this.eventAggregator?.GetEvent<AssistantStepCompletionChangedEvent>().Publish();
            }
        }
    }
}
