using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    //Must not be internal for Telerik report access
    public class EndUserSubReportUsersDataSource : EndUserSubReportDataSourceBase
    {
        /// <summary>
        /// Set from whether AddedUsers has any entries, so the report can hide an empty table.
        /// </summary>
        public bool ShowAddedUsers { get; set; }

        public IList<UserDataSource> AddedUsers { get; set; }

        /// <summary>
        /// Blank rows for users added later; they carry no text.
        /// </summary>
        public IList<UserDataSource> UserTemplates { get; set; }
    }

    //Must not be internal for Telerik report access
    public class UserDataSource
    {
        public string UserNameText { get; set; }

        public string UserLoginText { get; set; }

        public string UserRoleText { get; set; }
    }
}
