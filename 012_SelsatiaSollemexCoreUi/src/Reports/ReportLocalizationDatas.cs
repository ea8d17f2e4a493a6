/*
 * Exposes localized report header strings to Telerik report expressions as user functions in the
 * Resources namespace. Each function simply returns a ReportingResource property.
 */
using Telerik.Reporting.Expressions;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    public static class ReportLocalizationDatas
    {
        [Function(Category = "UsersHeader", Namespace = "Resources", Description = "UsersHeader")]
        public static string UsersHeader()
        {
            return ReportingResource.ReportUsers;
        }

        [Function(Category = "UserHeader", Namespace = "Resources", Description = "UserHeader")]
        public static string UserHeader()
        {
            return ReportingResource.ReportUser;
        }
    }
}
