/*
 * Builds the data for the users section of the end-user report. CreateReportSource reads the user
 * service's users and keeps those that are visible and of the built-in user type. Each kept user
 * becomes a row with name, login and first group name, and nine empty rows follow as templates.
 * The added-users flag is true only when at least one user passed the filter.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.User.Service;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public class EndUserSubReportUsersInformationFactory : IEndUserSubReportUsersInformationFactory
    {
        /// <summary>
        /// Number of blank user rows added to the section as templates.
        /// </summary>
        private const int UserTemplateCount = 9;

        private readonly IUserService userService;

        public EndUserSubReportUsersInformationFactory(IUserService userService)
        {
            this.userService = userService;
        }

        public EndUserSubReportUsersDataSource CreateReportSource()
        {
            var users = GetUsers();

            // With no matching users, AddedUsers is an empty list rather than null, and
            // ShowAddedUsers is false.
            var dataSource = new EndUserSubReportUsersDataSource
                             {
                                 AddedUsers = users,
                                 ShowAddedUsers = users.Any(),
                                 UserTemplates = GetFutureUserTemplates(UserTemplateCount)
                             };

            return dataSource;
        }

        private IList<UserDataSource> GetUsers()
        {
            // ToList builds the filtered list once, so Any and the report read the same rows.
            var users = userService.Users.Where(ShowUserInDocumentation)
                                   .Select(CreateUserDataSource)
                                   .ToList();
            return users;
        }

        private bool ShowUserInDocumentation(Contracts.User.Model.IUserModel user)
        {
            //Selsatia-One users should not be shown in documentation
            var isRegularUser = user.Type.Equals(BuiltInUserTypes.User);

            // Both conditions must hold; a visible user of another type is skipped.
            return user.IsVisible && isRegularUser;
        }

        private IList<UserDataSource> GetFutureUserTemplates(int count)
        {
            var templates = new List<UserDataSource>();
            for (var index = 0; index < count; index++)
            {
                var template = new UserDataSource();
                templates.Add(template);
            }
            return templates;
        }

        private UserDataSource CreateUserDataSource(Contracts.User.Model.IUserModel user)
        {
            // Role is the first associated group's name; it is null if the service returns null or
            // no groups.
            var result = new UserDataSource
                         {
                             UserNameText = user.EntityName,
                             UserLoginText = user.LogicalName,
                             UserRoleText = userService.GetAssociatedGroups(user)?.FirstOrDefault()?.EntityName
                         };
            return result;
        }
    }
}
