using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autofac;
using Moq;
using Prism.Events;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Licensing.Report;
using Selsatia.Sollemex.Core.Licensing.Services;
using Selsatia.Sollemex.Core.Licensing.ViewModels;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Model;
using Xunit;
using Texts = Selsatia.Sollemex.Resources.Resources;

namespace Selsatia.Sollemex.Core.Licensing.Tests
{
	/// <summary>
	/// The licensing jobs through the classes CoreLicensingModuleRegistry registers, registered as it does. Under Mono
	/// the registry itself can't run (Autofac reads the views' constructors at once, which needs PresentationFramework),
	/// nor can the providers' observed licence lists and so LicenseService (Universal's weak collection and property
	/// managers are WPF's, which Mono's WindowsBase leaves unimplemented): the rows, the import, the report and the
	/// states are run here. Licence files are parsed and their signatures checked by Core's licence model factory,
	/// not built yet: a mock of it refuses every file, and the only licences made here are expired ones.
	/// </summary>
	public class LicensingTests
	{
		private readonly Mock<IRepository> repository = new Mock<IRepository>();
		private readonly Mock<ILicenseModelFactory> factory = new Mock<ILicenseModelFactory>();
		private readonly Mock<INavigationRequestPerformer> navigation = new Mock<INavigationRequestPerformer>();
		private readonly IProjectModel project = Mock.Of<IProjectModel>();

		private IContainer Build(params ILicenseItemViewModel[] providedItems)
		{
			var builder = new ContainerBuilder();
			builder.RegisterType<LicenseTileViewModel>().As<ILicenseTileViewModel>();
			builder.RegisterType<LicenseService>().As<ILicenseService>();
			builder.RegisterType<LicenseModelService>().As<ILicenseModelService>().SingleInstance();
			builder.RegisterType<GeneralLicenseItemViewModel>().As<IGeneralLicenseItemViewModel>();
			builder.RegisterType<GeneralLicenseInformationProvider>().As<IGeneralLicenseInformationProvider>().SingleInstance();
			builder.RegisterType<LicenseInformationHelper>().As<ILicenseInformationHelper>();
			builder.RegisterType<LicenseItemHelper>().As<ILicenseItemHelper>().SingleInstance();
			builder.RegisterType<LicensingReportInformationFactory>().As<ILicensingReportInformationFactory>();
			builder.RegisterInstance(Mock.Of<ILicenseInformationProvider>(p => p.LicenseItems == new SelsatiaObservableCollection<ILicenseItemViewModel>(providedItems)));

			builder.RegisterInstance(new EventAggregator()).As<IEventAggregator>();
			builder.RegisterInstance(Mock.Of<IRepositoryFactory>(f => f.CreateRepository() == this.repository.Object));
			builder.RegisterInstance(Mock.Of<ICurrentProjectProvider>(p => p.GetCurrentOpenedProject() == this.project));
			builder.RegisterInstance(Mock.Of<IDevicesCollectionProvider>());
			builder.RegisterInstance(Mock.Of<IProjectDevicePackageCollection>());
			builder.RegisterInstance(this.factory.Object);
			builder.RegisterInstance(this.navigation.Object);
			builder.RegisterInstance<Func<LicensingValidityType, LicensingStatusType, DateTime?, ILicenseInformationResult>>(
				(validity, status, validTo) => Mock.Of<ILicenseInformationResult>(r => r.Validity == validity && r.Status == status && r.ValidTo == validTo));
			builder.RegisterInstance(Mock.Of<IChapterFactory>(c => c.CreateText("Licenses") == "1 Licenses"));
			builder.RegisterInstance<Func<IDictionary<string, object>, object, IReportData>>(
				(parameters, data) => Mock.Of<IReportData>(d => d.Reportparameter == parameters && d.Data == data));
			return builder.Build();
		}

		private static ILicenseModel Expired(string mac = null) =>
			Mock.Of<ILicenseModel>(l => l.Vendor == "selsatia" && l.Domain == "intercom" && l.Feature == "Intercom"
				&& l.ValidTo == DateTime.Now.Date.AddDays(-1) && l.Mac == new MacAddress(mac));

		private static ILicenseModel ValidFor(int days) => Mock.Of<ILicenseModel>(l => l.ValidTo == DateTime.Now.Date.AddDays(days));

		[Fact]
		public void Tile_OpensTheLicenseManager_AndIsDisabledWithoutKnxSettings()
		{
			using (var container = this.Build())
			{
				var tile = container.Resolve<ILicenseTileViewModel>();
				tile.OpenCommand.Execute(null);

				Assert.False(tile.IsEnabled);
				this.navigation.Verify(n => n.PerformNavigation(ViewNames.LicenseManagerView, "MiddleRegion", null, false));
			}
		}

		[Fact]
		public void Import_RefusedLicenseFile_AddsNothingAndGivesTheReason()
		{
			this.factory.Setup(f => f.Create(this.project, It.IsAny<Stream>()))
				.Returns(Mock.Of<ILicenseCreationResult>(r => !r.Success && r.Message == "signature missing"));
			using (var container = this.Build())
			{
				var file = new MemoryStream(Encoding.UTF8.GetBytes("<License Version=\"1.0\"><Feature>Intercom</Feature></License>"));
				var result = container.Resolve<ILicenseModelService>().Add(new Stream[] { file });

				Assert.Equal(LicenseAddResultEnum.Failed, result.Status);
				Assert.Equal(new[] { "signature missing" }, result.Messages);
				Assert.Empty(result.Content);
				this.repository.Verify(r => r.Create(It.IsAny<ILicenseModel>()), Times.Never);
				this.repository.Verify(r => r.SaveChanges(It.IsAny<string>(), It.IsAny<LocalizationElement[]>()), Times.Never);
			}
		}

		[Fact]
		public void ListRow_ExpiredLicense_IsShownExpiredAndHighlighted()
		{
			var license = Expired();
			using (var container = this.Build())
			{
				var row = container.Resolve<Func<IPhysicalDeviceModel, ILicenseModel[], IGeneralLicenseItemViewModel>>()(null, new[] { license });

				Assert.Equal(new[] { "Intercom", "selsatia", Texts.LicenseStatusExpired }, new[] { row.Name, row.Author, row.Status });
				Assert.Equal(license.ValidTo.Value.ToShortDateString(), row.Validity);
				Assert.True(row.IsStatusHighlighted);
				Assert.False(row.GroupingInfo.Command.CanExecute(null));
			}
		}

		[Fact]
		public void Report_GroupsTheLicenseRowsByDeviceUnderTheLicensesHeader()
		{
			ILicenseItemViewModel[] rows;
			using (var container = this.Build())
			{
				var createRow = container.Resolve<Func<IPhysicalDeviceModel, ILicenseModel[], IGeneralLicenseItemViewModel>>();
				var device = Mock.Of<IPhysicalDeviceModel>(d => d.EntityName == "Door station");
				rows = new ILicenseItemViewModel[] { createRow(device, new[] { Expired() }), createRow(null, new[] { Expired("00:1A:22:00:00:01") }) };
			}

			Telerik.Reporting.Report report = null;
			Lazy<IReportData> reportData = null;
			using (var container = this.Build(rows))
			{
				var information = container.Resolve<ILicensingReportInformationFactory>(TypedParameter.From<Func<Telerik.Reporting.Report, Lazy<IReportData>, ReportType, IReportInformation>>(
					(r, d, type) => { report = r; reportData = d; return Mock.Of<IReportInformation>(i => i.ReportType == type); })).Create();

				Assert.Equal(ReportType.License, information.ReportType);
				Assert.IsType<LicenseReport>(report);
				Assert.NotNull(report.ReportParameters["Header"]);
				Assert.Equal("1 Licenses", reportData.Value.Reportparameter["Header"]);
				var devices = ((IEnumerable<ILicenseDeviceDataSource>)reportData.Value.Data).ToArray();
				Assert.Equal(rows.Select(row => row.GroupingInfo.Name).OrderBy(name => name), devices.Select(device => device.GroupingHeader));
				Assert.Equal(Texts.LicenseStatusExpired, Assert.Single(devices[0].LicenseItemsDataSources).Status);
			}
		}

		[Theory]
		[InlineData(-1, LicensingStatusType.Expired)]
		[InlineData(0, LicensingStatusType.SoonExpired)]
		[InlineData(30, LicensingStatusType.SoonExpired)]
		[InlineData(31, LicensingStatusType.Valid)]
		public void Status_ExpiryDateAndThirtyDayWarning(int validForDays, LicensingStatusType expected)
		{
			using (var container = this.Build())
			{
				Assert.Equal(expected, container.Resolve<ILicenseInformationHelper>().GetStatus(new[] { ValidFor(validForDays) }));
			}
		}
	}
}
