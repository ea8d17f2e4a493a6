/*
 * Holds the data for the main report: header texts such as PrintDate and Project, installer and
 * customer details, and a list of InstanceReportSource sub-reports. CustomerAddress and
 * InstallerInformation are plain property bags; the only logic in them is ShowCountry.
 * ReportSources starts empty in the constructor and has no setter, so callers fill it but cannot
 * replace it. The main data source can also be handed to code that expects IReportSource, through
 * ReportHeader and Bookmark.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources
{
    public class MainReportDataSource : IMainReportDataSource, IReportSource
    {
        public MainReportDataSource()
        {
            ReportSources = new List<InstanceReportSource>();
        }
    
        public string PrintDate { get; set; }
        public string Side { get; set; }
        public string Documentation { get; set; }
        public string Project { get; set; }

        #region Implementation of IReportSource
        public string ReportHeader { get; set; }
        public string Bookmark { get; set; }
        #endregion

        public string ProjectName { get; set; }
        public InstallerInformation Installer { get; set; }
        public CustomerAddress CustomerAddress { get; set; }
        /// <summary>
        /// The list is created once in the constructor. Sub-reports are added to it, never
        /// assigned.
        /// </summary>
        public List<InstanceReportSource> ReportSources { get; }

        /// <summary>
        /// Returns true for null, empty and whitespace-only text such as "  ", because it calls
        /// IsNullOrWhiteSpace.
        /// </summary>
        public bool IsStringNullOrEmpty(string value) => string.IsNullOrWhiteSpace(value);
    }

    #region Additions

    public class CustomerAddress
    {
        public string CustomerId { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string CompanyPosition { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string PostCode { get; set; }
        public string City { get; set; }
        public bool ShowCountry
        {
            get
            {
                // ShowCountry depends on City, not on Country. City "X" with an empty Country
                // gives true, while City "" gives false even when Country is set. It uses
                // IsNullOrEmpty, so a City of " " also gives true.
                return !string.IsNullOrEmpty(City);
            }
        }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
        public string FaxNumber { get; set; }
        public string MobilePhoneNumber { get; set; }
        public string EmailAddress { get; set; }
    }

    public class InstallerInformation
    {
        public string CompanyName { get; set; }
        public string Name { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string TelephoneNumber { get; set; }
        public string FaxNumber { get; set; }
        public string MobileNumber { get; set; }
        public string Email { get; set; }
        public string WebAddress { get; set; }
        public string TelephoneNumberPrefix { get; set; }
        public string FaxNumberPrefix { get; set; }
        public string MobileNumberPrefix { get; set; }
    }

    #endregion
}
