/*
 * Checks the current users for two errors: login names shared by more than one user, and more
 * visible users than the user restriction allows. ValidateInternal runs both checks in turn. Each
 * finding becomes an error-level validation message carrying navigation requests that lead to
 * where it can be fixed: the assistant's project check view while the assistant is running,
 * otherwise the opened project and the user administration view.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Validation
{
    internal class UserValidator : ValidatorBase, IValidator
    {
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IUserService userService;
        private readonly IUserRestriction userRestriction;
        private readonly IObvobexMode obvobexMode;

        public UserValidator(INavigationRequestCreator navigationRequestCreator, ICurrentProjectProvider currentProjectProvider, IUserService userService, IUserRestriction userRestriction, IObvobexMode obvobexMode)
        {
            this.navigationRequestCreator = navigationRequestCreator;
            this.currentProjectProvider = currentProjectProvider;
            this.userService = userService;
            this.userRestriction = userRestriction;
            this.obvobexMode = obvobexMode;
        }

        protected override void ValidateInternal()
        {
            CheckDoubleLoginNames();
            CheckMaxSupportedUserCount();
        }

        private void CheckDoubleLoginNames()
        {
            // Groups by LogicalName and keeps each key occurring more than once, so users named a,
            // a, b yield one message, for a.
            var sameNameUsers = userService.Users.GroupBy(user => user.LogicalName)
                                                 .WhereSelect(group => group.Count() > 1, group => group.Key)
                                                 .ToArray();
            if (sameNameUsers.Any())
            {
                foreach (var user in sameNameUsers)
                {
                    AddValidationMessage(string.Format(Resources.Resources.UserValidatorSameLoginName, user));
                }
            }
        }

        private void AddValidationMessage(string text)
        {
            // Navigation requests are built fresh for every message, so each message carries its
            // own list.
            var navigationRequests = CreateNavigationRequest().ToList();
            Add(new ValidationMessage(Resources.Resources.UserValidatorSource, ErrorLevel.Error, text, navigationRequests));
        }

        private void CheckMaxSupportedUserCount()
        {
            // Only visible users count toward the limit, while the duplicate-name check looks at
            // all users.
            var userCount = userService.Users.Count(usr => usr.IsVisible);
            if (userCount > userRestriction.MaxUserCount)
            {
                // The message gets the excess, not the total: 12 visible users against a limit of
                // 10 reports 2.
                AddValidationMessage(string.Format(Resources.Resources.MaximumAmountOfUsersExceeded, userCount - userRestriction.MaxUserCount));
            }
        }

        private IEnumerable<INavigationRequest> CreateNavigationRequest()
        {
            var navigationRequests = new List<INavigationRequest>();

            // While the assistant runs, a single request to its container view is added; otherwise
            // two requests follow, the opened project and then user administration.
            if (obvobexMode.AssistantRunning)
            {
                navigationRequests.Add(navigationRequestCreator.CreateNavigationRequest("AssistantContainerView", "MiddleRegion", null, null, false, "ProjectCheck"));
            }
            else
            {
                // If currentProjectProvider is null, projectId is null; if
                // navigationRequestCreator is null, null entries are added to the list.
                var projectId = currentProjectProvider?.GetCurrentProjectId();
                navigationRequests.Add(navigationRequestCreator?.CreateNavigationRequest("OpenedProject", "MiddleRegion", projectId, null, false, null));
                navigationRequests.Add(navigationRequestCreator?.CreateNavigationRequest(ViewNames.UserAdministrationView, "MiddleRegion", null, null, false, "ProjectCheck"));
            }

            return navigationRequests;
        }
    }
}
