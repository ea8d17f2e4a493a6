/*
 * Builds the users report by passing a UsersReport, a Lazy that creates the data on first use, and
 * the Users report type to the injected createReport delegate. Each visible user becomes one
 * GenericReportSource. Its left column holds the name and role, and its right column holds the
 * login credentials, an optional email row, an optional alarm-system block and a closing blank
 * row. The alarm block is added only while the "AlarmSystemSettings" application setting is
 * active. The sources are handed to createReportData together with a dictionary whose single
 * "Header" entry holds the chapter text.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;
    using Core.Contracts.Device;
    using Core.Contracts.ProjectSettings;
    using Core.Contracts.Reports;
    using Core.Contracts.User.Model;
    using Core.Contracts.User.Service;
    using Core.Ui.Interfaces.Reports.ReportDataSources;
    using Properties;
    using Telerik.Reporting;
    using Universal.Extensions;

    public class UsersReportInformationFactory : IUsersReportInformationFactory
    {
        private readonly IUserService userService;
        private readonly IZoneService zoneService;
        private readonly Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;
        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;
        private readonly IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository;
        private readonly IChapterFactory chapterFactory;

        public UsersReportInformationFactory(
            IUserService userService,
            IZoneService zoneService,
            Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,
            Func<IDictionary<string, object>, object, IReportData> createReportData,
            IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository,
            IChapterFactory chapterFactory)
        {
            this.userService = userService;
            this.zoneService = zoneService;
            this.createReport = createReport;
            this.createReportData = createReportData;
            this.applicationSettingsRepository = applicationSettingsRepository;
            this.chapterFactory = chapterFactory;
        }

        public IReportInformation Create()
        {
            return this.createReport(new UsersReport(), new Lazy<IReportData>(this.CreateUsersReportDataSource), Contracts.Reports.ReportType.Users);
        }

        private IReportData CreateUsersReportDataSource()
        {
            var listOfDataSources = new List<GenericReportSource>();

            // False sorts before true, so non-deletable users come first and each group is ordered
            // by ascending UserId. For example, a non-deletable user with id 3 precedes a
            // deletable user with id 1.
            this.userService.Users.Where(user => user.IsVisible)
                .OrderBy(user => user.IsDeletable)
                .ThenBy(user => user.UserId)
                .ForEach(userModel => listOfDataSources.Add(this.CreateUserReportDataSource(userModel)));

            return this.createReportData(new Dictionary<string, object>
            {
                { "Header", this.chapterFactory.CreateText(ReportingResource.ReportUsers) }
            }, listOfDataSources);
        }

        private GenericReportSource CreateUserReportDataSource(IUserModel userModel)
        {
            // The left column always has four rows: the name, a blank row, the role line and
            // another blank row. The role line ends in an empty name when the user belongs to no
            // group.
            var returnList = new GenericReportSource
            {
                Left =
                {
                    new ReportValueDataSource(userModel.EntityName),
                    new ReportValueDataSource(string.Empty),
                    new ReportValueDataSource(ReportingResource.UsersRole + ": " + this.GetRoleName(userModel)),
                    new ReportValueDataSource(string.Empty)
                },
                Right =
                {
                    new ReportValueDataSource(ReportingResource.UsersLoginCredentials),
                    new ReportValueDataSource(ReportingResource.UsersLogin, userModel.LogicalName)
                }
            };

            // The email row appears only for users with remote access enabled.
            if (userModel.RemoteAccessEnabled)
            {
                returnList.Right.Add(new ReportValueDataSource(ReportingResource.UsersEmailAddress, userModel.EmailAddress, 0));
            }

            // If the settings repository is null, the whole chain yields null, the comparison with
            // true fails and the alarm block is skipped.
            if (this.applicationSettingsRepository?.GetApplicationSetting("AlarmSystemSettings").IsActive == true)
            {
                this.AddAlarmSystemValues(returnList, userModel);
            }

            // Every user's right column ends with a blank row, whether or not the optional rows
            // were added.
            returnList.Right.Add(new ReportValueDataSource(string.Empty));

            return returnList;
        }

        /// <summary>
        /// The role is the first group in UserGroups order that the user is associated with, or
        /// null if there is none.
        /// </summary>
        private IUserGroupModel GetRole(IUserModel userModel) => this.userService.UserGroups.FirstOrDefault(userGroupModel => this.userService.IsAssociated(userModel, userGroupModel));

        private string GetRoleName(IUserModel userModel) => this.GetRole(userModel)?.EntityName ?? string.Empty;

        /// <summary>
        /// The alarm block always opens with a blank row and its header, followed by the rows for
        /// user id, PIN, security areas and time restrictions, in that order.
        /// </summary>
        private void AddAlarmSystemValues(GenericReportSource source, IUserModel userModel)
        {
            source.Right.Add(new ReportValueDataSource(string.Empty));
            source.Right.Add(new ReportValueDataSource(ReportingResource.UsersAlarmSystemHeader));
            this.AddUserId(source, userModel);
            this.AddPin(source, userModel);
            this.AddSecurityAreas(source, userModel);
            this.AddTimeRestrictedAccess(source, userModel);
        }

        private void AddUserId(GenericReportSource source, IUserModel userModel) =>
            source.Right.Add(new ReportValueDataSource(ReportingResource.UserId, userModel.UserId.ToString()));

        /// <summary>
        /// The installer check runs first, so an installer who is also an admin gets the alarm PIN.
        /// A non-deletable admin gets a test-run PIN formed from the user id padded to four digits,
        /// so UserId 7 gives "0007". All other users get no PIN row.
        /// </summary>
        private void AddPin(GenericReportSource source, IUserModel userModel)
        {
            if (userModel.IsUserInstaller)
            {
                source.Right.Add(new ReportValueDataSource(ReportingResource.UsersPin, userModel.AlarmPinCode));
            }
            else if (userModel.IsUserAdmin && !userModel.IsDeletable)
            {
                source.Right.Add(new ReportValueDataSource(ReportingResource.UsersPinForTestRun, userModel.UserId.ToString("D4")));
            }
        }

        private void AddSecurityAreas(GenericReportSource source, IUserModel userModel)
        {
            // Only zones of the security-area subtype are listed, ordered by SmartIndex.
            var securityAreaZones = this.zoneService.GetAssociatedZones(userModel)
                .Where(zone => zone.SubType == Universal.Types.TypedElementSubTypeEnum.SecurityArea)
                .OrderBy(zone => zone.SmartIndex).ToArray();
            // The heading row is added even when the user has no security areas. Each zone then
            // follows as a row with an empty label.
            source.Right.Add(new ReportValueDataSource(ReportingResource.UsersSecurityAreas, string.Empty));
            foreach (var zoneModel in securityAreaZones)
            {
                source.Right.Add(new ReportValueDataSource(string.Empty, zoneModel.EntityName));
            }
        }

        private void AddTimeRestrictedAccess(GenericReportSource source, IUserModel userModel)
        {
            var role = this.GetRole(userModel);
            // Only users whose role is User get the time-restriction rows; a null role or any
            // other role adds nothing.
            if (role?.Role == UserRole.User)
            {
                source.Right.Add(new ReportValueDataSource(string.Empty));
                source.Right.Add(new ReportValueDataSource(
                    ReportingResource.UsersTimeRestrictedAccess,
                    userModel.TimeRestrictedAccessActive ? ReportingResource.ReportValueActive : ReportingResource.ReportValueInactive));
                // The weekday row and the first period are shown whenever restriction is active,
                // and the second period only when it is enabled as well.
                if (userModel.TimeRestrictedAccessActive)
                {
                    source.Right.Add(new ReportValueDataSource(ReportingResource.UsersWeekdays, this.CreateWeekdayList(userModel.WeekDaysAccess)));
                    source.Right.Add(new ReportValueDataSource(
                        ReportingResource.UsersTimeRestrictionOne,
                        $"{ReportingResource.UsersTimeRestrictionFrom} {userModel.AccessTimeFrom} {ReportingResource.UsersTimeRestrictionTo} {userModel.AccessTimeTo}"));
                    if (userModel.SecondTimePeriodActive)
                    {
                        source.Right.Add(new ReportValueDataSource(
                            ReportingResource.UsersTimeRestrictionTwo,
                            $"{ReportingResource.UsersTimeRestrictionFrom} {userModel.AccessTimeFrom2} {ReportingResource.UsersTimeRestrictionTo} {userModel.AccessTimeTo2}"));
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 is Monday and index 6 is Sunday. Each set day appends its abbreviation followed
        /// by ", ", and the final separator is cut off. With Monday and Wednesday set, the builder
        /// holds both abbreviations each followed by ", ", and the last two characters are dropped.
        /// </summary>
        private string CreateWeekdayList(bool[] days)
        {
            var builder = new StringBuilder();
            builder.Append(this.AddWeekDayToList(days, 0, ReportingResource.UsersWeekDayAbbreviationMonday));
            builder.Append(this.AddWeekDayToList(days, 1, ReportingResource.UsersWeekDayAbbreviationTuesday));
            builder.Append(this.AddWeekDayToList(days, 2, ReportingResource.UsersWeekDayAbbreviationWednesday));
            builder.Append(this.AddWeekDayToList(days, 3, ReportingResource.UsersWeekDayAbbreviationThursday));
            builder.Append(this.AddWeekDayToList(days, 4, ReportingResource.UsersWeekDayAbbreviationFriday));
            builder.Append(this.AddWeekDayToList(days, 5, ReportingResource.UsersWeekDayAbbreviationSaturday));
            builder.Append(this.AddWeekDayToList(days, 6, ReportingResource.UsersWeekDayAbbreviationSunday));

            // When no day is set the builder is empty, so the guard returns the empty string
            // instead of cutting two characters from nothing.
            return builder.Length > 1 ? builder.ToString(0, builder.Length - 2) : builder.ToString();
        }

        private string AddWeekDayToList(bool[] days, int day, string abbreviation)
        {
            // The length check treats indices beyond a short array as unset days instead of
            // reading out of range.
            return days.Length > day && days[day] ? abbreviation + ", " : string.Empty;
        }
    }
}
