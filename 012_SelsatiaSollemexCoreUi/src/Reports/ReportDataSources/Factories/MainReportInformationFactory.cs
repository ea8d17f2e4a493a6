/*
 * Produces the report information for the main report by passing a new MainReport, a lazily built
 * ReportData with an empty parameter dictionary, and the MainReport type to the injected
 * createReport delegate. The data source is built only when the Lazy value is first read. At that
 * point it opens a repository, reads the currently opened project and its first address, and fills
 * the labels from ReportingResource. It also adds the project name, the installer details from the
 * installer view model and the customer address.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories
{
    using System;
    using System.Linq;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;
    using Core.Contracts.Projects;
    using Core.Contracts.Reports;
    using Core.Ui.Interfaces;
    using Core.Ui.Interfaces.Reports.ReportDataSources;
    using Telerik.Reporting;
    using Universal.Extensions;
    using Universal.Types;

    public class MainReportInformationFactory : IMainReportInformationFactory
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IInstallerInformationViewModel installerInformationViewModel;
        private readonly Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;

        public MainReportInformationFactory(
            IRepositoryFactory repositoryFactory,
            ICurrentProjectProvider currentProjectProvider,
            IInstallerInformationViewModel installerInformationViewModel,
            Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport)
        {
            this.installerInformationViewModel = installerInformationViewModel;
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.createReport = createReport;
        }

        public IReportInformation Create()
        {
            // Wrapping the data in a Lazy defers the repository access and project lookup until
            // the report data is actually requested, rather than when the report information is
            // created.
            return this.createReport(new MainReport(),
                new Lazy<IReportData>(() => new ReportData(
                    new System.Collections.Generic.Dictionary<string, object>(),
                    this.CreateMainReportDataSource())),
                Contracts.Reports.ReportType.MainReport);
        }

        private IMainReportDataSource CreateMainReportDataSource()
        {
            // The repository is disposed at the end of the using block, so the address is read and
            // mapped into a new CustomerAddress before it closes.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // currentProject.EntityName is read without a null check, so a project must be
                // open when the Lazy value is evaluated.
                var currentProject = this.currentProjectProvider.GetCurrentOpenedProject();
                // The null-conditional covers a missing address collection; an empty or missing
                // collection leaves addressModel null, which becomes a null CustomerAddress.
                var addressModel = repository.GetChildCollection<IAddressModel>(
                    currentProject,
                    QualifiedName.Addresses)?.FirstOrDefault();
                return new MainReportDataSource
                {
                    ProjectName = currentProject.EntityName,
                    PrintDate = ReportingResource.MainPrintDate,
                    Side = ReportingResource.MainReportPage,
                    Documentation = ReportingResource.MainDocumentation,
                    Project = ReportingResource.MainProject,
                    ReportHeader = ReportingResource.MainHeader,
                    Bookmark = ReportingResource.MainDocumentation + " " + currentProject.EntityName,
                    Installer = this.CreateInstallerInformation(),
                    CustomerAddress = this.CreateCustomerAddress(addressModel),
                };
            }
        }

        private CustomerAddress CreateCustomerAddress(IAddressModel customerAddress)
        {
            // A null address model gives a null CustomerAddress rather than an empty one.
            return customerAddress == null ? null : customerAddress.MapProperties(new CustomerAddress());
        }

        private InstallerInformation CreateInstallerInformation()
        {
            var installer = this.installerInformationViewModel.Model;
            // Without an installer model an empty InstallerInformation is used, so the phone, fax
            // and mobile prefixes are still set and Installer is never null.
            var installerInformation = installer?.MapProperties(new InstallerInformation()) ?? new InstallerInformation();
            installerInformation.TelephoneNumberPrefix = ReportingResource.TelephoneNumberPrefix;
            installerInformation.FaxNumberPrefix = ReportingResource.FaxNumberPrefix;
            installerInformation.MobileNumberPrefix = ReportingResource.MobileNumberPrefix;
            return installerInformation;
        }
    }
}
