/*
 * Adds a function-access section to a report column, but only for functions whose access the
 * function service reports as configurable. The section is a blank spacer row followed by a
 * labelled row. The row's value is either the all-users text or a comma-separated list of visible
 * user names. The associated users come from the function service, and both the all-users check
 * and the name list are measured against the user service's full user list.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    using System.Collections.Generic;
    using System.Linq;
    using Modules.Visualization.Contracts.Service;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts.Channel;
    using Core.Contracts.Reports;
    using Core.Contracts.User.Model;
    using Core.Contracts.User.Service;

    public class FunctionAccessReportService : IFunctionAccessReportService
    {
        private readonly IFunctionService functionService;
        private readonly IUserService userService;

        public FunctionAccessReportService(IFunctionService functionService, IUserService userService)
        {
            this.functionService = functionService;
            this.userService = userService;
        }

        public void Add(IFunctionModel function, IList<IReportValueDataSource> reportValueDataSources)
        {
            if (this.functionService.IsAccessConfigurable(function))
            {
                reportValueDataSources.Add(new ReportValueDataSource(string.Empty));
                reportValueDataSources.Add(new ReportValueDataSource(ReportingResource.FunctionAccess ?? "", this.GetUsersWithAccess(function), 0));
            }
        }

        private string GetUsersWithAccess(IFunctionModel function)
        {
            // The associated users are materialised once because both the all-users check and the
            // name list read them.
            var usersWithAssociations = this.functionService.GetAssociatedUsers(function).ToArray();
            return this.AreTheseAllUsers(usersWithAssociations) ? ReportingResource.FunctionAccessToAllUsersText : this.GetUserNamesWithAccess(usersWithAssociations);
        }

        /// <summary>
        /// Aggregate without a seed throws on an empty sequence, so DefaultIfEmpty supplies one
        /// empty element; two matching users "Anna" and "Ben" are joined as "Anna, Ben".
        /// </summary>
        private string GetUserNamesWithAccess(IUserModel[] usersWithAssociations)
        {
            // Admins are listed even when they are not associated with the function, since the
            // check looks at the role of the first group only. An empty text is returned if no
            // user matches.
            return this.userService.Users
                .Where(user => user.IsVisible
                 && (usersWithAssociations.Contains(user)
                 || this.userService.GetAssociatedGroups(user)?.FirstOrDefault()?.Role.Equals(UserRole.Administrator) == true))
                .Select(user => user.EntityName)
                .DefaultIfEmpty(string.Empty)
                .Aggregate((text, user) => text + ", " + user);
        }

        /// <summary>
        /// Returns true when no user outside the given set has configurable visu access. For
        /// example, with users A, B and C, where A and B are associated and C is not configurable,
        /// the result is true. An empty user list also gives true.
        /// </summary>
        private bool AreTheseAllUsers(IUserModel[] userModels)
        {
            return !this.userService.Users.ToArray().Except(userModels)
                .ToArray().Any(user => this.userService.IsVisuAccessConfigurable(user));
        }
    }
}
