/*
 * As a project-opening step, watches the opened project's password. Whenever the password changes,
 * the project is closed unless the user is already authorized or passes the password check. It
 * also subscribes to the closed-project event, and when that fires it disposes the password
 * observer and its own subscription, so the watch lasts for one open project.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Project
{
    using System;

    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.Security;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;

    using Prism.Events;

    internal class ProjectPasswordValidityObserver
        : IWeakEventListenerHost
        , IAdditionalOpenProjectOperation
    {
        private readonly Lazy<IProjectPasswordService> projectPasswordService;
        private readonly IEventAggregator eventAggregator;
        private readonly Lazy<IPasswordCheck> passwordCheck;
        private readonly Lazy<ICurrentProjectProvider> currentProjectProvider;
        /// <summary>
        /// Set by each Execute call and disposed when the project closes.
        /// </summary>
        private Prism.Events.SubscriptionToken closeProjectToken;

        public ProjectPasswordValidityObserver(
            Lazy<IProjectPasswordService> projectPasswordService,
            IEventAggregator eventAggregator,
            Lazy<IPasswordCheck> passwordCheck,
            Lazy<ICurrentProjectProvider> currentProjectProvider)
        {
            this.projectPasswordService = projectPasswordService;
            this.eventAggregator = eventAggregator;
            this.passwordCheck = passwordCheck;
            this.currentProjectProvider = currentProjectProvider;
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public AdditionalOpenProjectOperationResult Execute(IProjectModel projectModel)
        {
            PropertyObserverFactory
                .CreateStatic(projectModel, () => projectModel.Password, this.OnPasswordChanged, false)
                .Register(this);
            this.closeProjectToken = eventAggregator?.GetEvent<ClosedProjectEvent>().Subscribe(OnClosingProject);
            return new AdditionalOpenProjectOperationResult(false, false, string.Empty);
        }

        /// <summary>
        /// The check, and with it any dialog, runs only when the service says the user is not
        /// authorized. The result of closing is ignored.
        /// </summary>
        private void OnPasswordChanged(IProjectModel project)
        {
            if (false == projectPasswordService.Value.IsAuthorized(project) &&
                false == passwordCheck.Value.Execute(project).Authorized)
            {
                currentProjectProvider.Value.CloseProject();
            }
        }

        private void OnClosingProject(SelsatiaEventArgs obj)
        {
            WeakEventListenerCollection.DisposeItemsAndClear();
            // Disposing the token unsubscribes this handler, so a later close does not run it
            // again.
            closeProjectToken.Dispose();
        }
    }
}
