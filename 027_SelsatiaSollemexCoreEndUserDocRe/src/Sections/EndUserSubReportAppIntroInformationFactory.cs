/*
 * Builds the data object for the app-intro subreport by asking the user service for an
 * administrator account and copying its logical name into the object.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.User.Service;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
  public class EndUserSubReportAppIntroInformationFactory : IEndUserSubReportAppIntroInformationFactory
  {
    private readonly IUserService userService;

    public EndUserSubReportAppIntroInformationFactory(IUserService userService)
    {
      this.userService = userService;
    }

    public EndUserSubReportAppIntroDataSource CreateReportSource()
    {
      return new EndUserSubReportAppIntroDataSource { AdminLoginName = GetAdminUserName() };
    }

    private string GetAdminUserName()
    {
      // Takes the first user that is both an admin and not deletable; if none matches,
      // FirstOrDefault yields null and AdminLoginName stays null.
      return this.userService.GetUserBy(user => user.IsUserAdmin && !user.IsDeletable).FirstOrDefault()?.LogicalName;
    }
  }
}
