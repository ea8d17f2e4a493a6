/*
 * Gathers the report information objects from six injected factories and returns them as a list
 * with null entries dropped. GetModuleReportInformation runs a lazy iterator that calls each
 * factory's Create in a fixed order, with the main entry first. ToList forces every Create call to
 * happen at once. The Function attribute also exposes a static NewGuid for use in Telerik report
 * expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Licensing.Report;
using Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources;
using Telerik.Reporting.Expressions;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    public class CoreReportService : IModuleReportService
    {
        private readonly IBuildingReportInformationFactory buildingReportInformationFactory;
        private readonly IGeneralReportInformationFactory generalReportInformationFactory;
        private readonly IMainReportInformationFactory mainReportInformationFactory;
        private readonly IRemoteAccessReportInformationFactory remoteAccessReportInformationFactory;
        private readonly IUsersReportInformationFactory usersReportInformationFactory;
        private readonly ILicensingReportInformationFactory licensingReportInformationFactory;

        public CoreReportService(
            IMainReportInformationFactory mainInformationFactory, 
            IGeneralReportInformationFactory generalInformationFactory,
            IBuildingReportInformationFactory buildingInformationFactory,
            IUsersReportInformationFactory usersReportInformationFactory, 
            IRemoteAccessReportInformationFactory remoteAccessReportInformationFactory,
            ILicensingReportInformationFactory licensingReportInformationFactory)
        {
            buildingReportInformationFactory = buildingInformationFactory;
            this.usersReportInformationFactory = usersReportInformationFactory;
            generalReportInformationFactory = generalInformationFactory;
            mainReportInformationFactory = mainInformationFactory;
            this.remoteAccessReportInformationFactory = remoteAccessReportInformationFactory;
            this.licensingReportInformationFactory = licensingReportInformationFactory;
        }

        /// <summary>
        /// Registered as a Telerik user function in the Factory namespace. Each call returns a
        /// fresh random GUID in the default hyphenated 36-character form, so each evaluation in a
        /// report yields a different value.
        /// </summary>
        [Function(
          Category = "NewGuid",
          Namespace = "Factory",
          Description = "NewGuid")]
        public static string NewGuid()
        {
            return Guid.NewGuid().ToString();
        }

        public IEnumerable<IReportInformation> GetModuleReportInformation()
        {
            // Any factory that returns null is skipped, so the list can hold fewer than six
            // entries. ToList runs the iterator once, so enumerating the result again does not
            // call the factories again.
            return GetAllModuleReportInformations().Where(ri => ri != null).ToList();
        }

        /// <summary>
        /// No factory runs until the sequence is enumerated. An exception thrown by one Create ends
        /// the enumeration at that point.
        /// </summary>
        private IEnumerable<IReportInformation> GetAllModuleReportInformations()
        {
            /*
             * Needs to alwys be the first entry
             */
            yield return mainReportInformationFactory.Create();
            // The yield order here sets the order of the returned list after the main entry.
            yield return generalReportInformationFactory.Create();
            yield return buildingReportInformationFactory.Create();
            yield return usersReportInformationFactory.Create();
            yield return remoteAccessReportInformationFactory.Create();
            yield return licensingReportInformationFactory.Create();
        }
    }
}
