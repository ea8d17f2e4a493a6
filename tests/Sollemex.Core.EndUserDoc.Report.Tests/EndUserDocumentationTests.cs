using System.Collections.Generic;
using System.Linq;
using Autofac;
using Moq;
using Prism.Events;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.EndUserDoc.Report.Sections;
using Selsatia.Sollemex.Core.Ui.Reports;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Telerik.Reporting.Processing;
using Xunit;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Tests
{
	/// <summary>
	/// The end-user documentation through CoreEndUserDocModuleRegistry's classes. The save dialog (IDialogService)
	/// names WPF's Window, which Mono lacks, so no dialog service is made here: Generate runs against a mock of the
	/// report service, and the report service itself is run without its dialog (up to the rendering).
	/// </summary>
	public class EndUserDocumentationTests
	{
		private readonly Mock<IProjectModel> project = new Mock<IProjectModel>();
		private readonly List<IUserModel> users = new List<IUserModel>();
		private readonly Observable<IFunctionModel> functions = new Observable<IFunctionModel>();
		private readonly IEventAggregator eventAggregator = new EventAggregator();

		public EndUserDocumentationTests()
		{
			project.Setup(p => p.EntityName).Returns("Villa");
			users.Add(Mock.Of<IUserModel>(u => u.EntityName == "Anna" && u.LogicalName == "anna" && u.Type == BuiltInUserTypes.User
				&& u.IsVisible && u.IsUserAdmin && !u.IsDeletable));
			users.Add(Mock.Of<IUserModel>(u => u.EntityName == "Hidden" && u.Type == BuiltInUserTypes.User && !u.IsVisible));
			users.Add(Mock.Of<IUserModel>(u => u.EntityName == "Cloud" && u.Type == BuiltInUserTypes.System && u.IsVisible));
		}

		private IContainer Build(IEndUserReportService reportService = null)
		{
			var builder = new ContainerBuilder();
			builder.RegisterModule<CoreEndUserDocModuleRegistry>();
			// What the other registries give these jobs.
			builder.RegisterType<ReportProcessorWrapper>().As<IReportProcessor>();
			builder.RegisterInstance(eventAggregator).As<IEventAggregator>();
			builder.RegisterInstance(Mock.Of<IProcess>());
			builder.RegisterInstance(Mock.Of<ICurrentProjectProvider>(p => p.GetCurrentOpenedProject() == project.Object));

			var userService = new Mock<IUserService>();
			userService.Setup(s => s.Users).Returns(new Observable<IUserModel>(users.ToArray()));
			userService.Setup(s => s.GetUserBy(It.IsAny<System.Predicate<IUserModel>>())).Returns((System.Predicate<IUserModel> match) => users.Where(u => match(u)));
			userService.Setup(s => s.GetAssociatedGroups(It.IsAny<IUserModel>()))
				.Returns(new Observable<IUserGroupModel>(Mock.Of<IUserGroupModel>(g => g.EntityName == "Administrators")));
			builder.RegisterInstance(userService.Object);

			// One device of a package whose light function has an eNet and a KNX channel; one device without a package.
			var light = Mock.Of<IPackageFunctionModel>(f => f.TypeUrn == "urn:light" && f.Channels == new List<IPackageChannelModel>
			{
				Mock.Of<IPackageFunctionChannelModel>(c => c.Group == "ENET" && c.Id == "channel-enet"),
				Mock.Of<IPackageFunctionChannelModel>(c => c.Group == "knx" && c.Id == "channel-knx")
			});
			var package = Mock.Of<IPackageDeviceModel>(d => d.SubDevices == new List<IPackageSubDeviceModel> { Mock.Of<IPackageSubDeviceModel>(s => s.Functions == new List<IPackageFunctionModel> { light }) });
			builder.RegisterInstance(Mock.Of<IAvailableDevicePackageCollection>(c => c["package"] == package));
			builder.RegisterInstance(Mock.Of<IDevicesCollectionProvider>(p => p.GetAllPhysicalDevices() == new Observable<IPhysicalDeviceModel>(
				Mock.Of<IPhysicalDeviceModel>(d => d.PackageId == "package"),
				Mock.Of<IPhysicalDeviceModel>(d => d.EntityName == "Without firmware"))));
			builder.RegisterInstance(Mock.Of<IFunctionService>(s => s.GetFunctions() == functions));

			if (reportService != null)
			{
				builder.RegisterInstance(reportService);
			}

			return builder.Build();
		}

		/// <summary>Universal's SelsatiaObservableCollection names WPF's ListCollectionView, which Mono lacks.</summary>
		private class Observable<T> : System.Collections.ObjectModel.ObservableCollection<T>, IObservableCollection<T>
		{
			public Observable(params T[] items) : base(items)
			{
			}
		}

		private static IFunctionModel Function(string name, string urn, string channelTypeId) =>
			Mock.Of<IFunctionModel>(f => f.EntityName == name && f.Urn == urn && f.ChannelTypeId == channelTypeId);

		private static Mock<IEndUserReportService> ReportService(EndUserReportSaveToPdfResult saveResult, List<Telerik.Reporting.Report> sections)
		{
			var reportService = new Mock<IEndUserReportService>();
			reportService.Setup(s => s.AddSubReports(It.IsAny<IEnumerable<Telerik.Reporting.Report>>()))
				.Callback((IEnumerable<Telerik.Reporting.Report> reports) => sections.AddRange(reports));
			reportService.Setup(s => s.RenderReport(It.IsAny<Telerik.Reporting.InstanceReportSource>())).Returns(new RenderingResult("doc", new byte[0]));
			reportService.Setup(s => s.SaveAsPdf(It.IsAny<RenderingResult>())).Returns(saveResult);
			return reportService;
		}

		[Fact]
		public void Generate_BuildsTheSectionsFromTheProject_AndOpensTheSavedPdf()
		{
			functions.Add(Function("Kitchen light", "urn:light", "channel-enet"));
			functions.Add(Function("Hall light", "urn:light", "channel-knx"));
			functions.Add(Function("Blind", "urn:blind", "channel-enet"));
			var sections = new List<Telerik.Reporting.Report>();
			var reportService = ReportService(new EndUserReportSaveToPdfResult(true, "/tmp/Villa.pdf"), sections);

			using (var container = Build(reportService.Object))
			{
				container.Resolve<IEndUserDocumentation>().Generate();
			}

			Assert.Equal(new[] { typeof(EndUserSubReportAppIntro), typeof(EndUserSubReportUsers), typeof(EndUserSubReportAppNewConsumer), typeof(EndUserSubReportEnet), typeof(EndUserSubReportFunctionTimer) },
				sections.Select(section => section.GetType()));
			Assert.Equal("anna", ((EndUserSubReportAppIntroDataSource)sections[0].DataSource).AdminLoginName);
			var usersSection = (EndUserSubReportUsersDataSource)sections[1].DataSource;
			var user = Assert.Single(usersSection.AddedUsers);
			Assert.Equal(("Anna", "anna", "Administrators"), (user.UserNameText, user.UserLoginText, user.UserRoleText));
			Assert.Equal(9, usersSection.UserTemplates.Count);
			Assert.Equal(new[] { "Kitchen light" }, ((EndUserSubReportEnetDataSource)sections[3].DataSource).EnetFunctions.Select(f => f.Text));
			reportService.Verify(s => s.OpenPdf("/tmp/Villa.pdf"));
		}

		[Fact]
		public void Generate_WithoutEnetFunctions_LeavesThatSectionOut_AndACanceledSaveOpensNothing()
		{
			functions.Add(Function("Hall light", "urn:light", "channel-knx"));
			var sections = new List<Telerik.Reporting.Report>();
			var reportService = ReportService(new EndUserReportSaveToPdfResult(false, true), sections);

			using (var container = Build(reportService.Object))
			{
				container.Resolve<IEndUserDocumentation>().Generate();
			}

			Assert.DoesNotContain(sections, section => section is EndUserSubReportEnet);
			reportService.Verify(s => s.OpenPdf(It.IsAny<string>()), Times.Never);
		}

		[Fact]
		public void MainReport_NamesTheOpenProject_TakesTheSections_AndIsRebuiltForTheNextProject()
		{
			using (var container = Build())
			{
				// The registered service without its save dialog (see the class comment).
				var reportService = container.Resolve<IEndUserReportService>(TypedParameter.From<IDialogService>(null));
				var sections = container.Resolve<IEndUserSubReportInformationFactory>();
				var report = reportService.EndUserReport;

				reportService.AddSubReports(new[] { sections.Create(EndUserSectionReportType.AppIntro).GetReport() });
				reportService.AddSubReports(new[] { sections.Create(EndUserSectionReportType.Users).GetReport(), sections.Create(EndUserSectionReportType.FunctionTimer).GetReport() });

				var dataSource = Assert.IsType<EndUserReportDataSource>(report.DataSource);
				Assert.Equal("Project: Villa", dataSource.ProjectName);
				Assert.Equal(new[] { typeof(EndUserSubReportUsers), typeof(EndUserSubReportFunctionTimer) }, dataSource.ReportSources.Select(source => source.ReportDocument.GetType()));
				Assert.Equal("End-user documentation", reportService.RenderReport(reportService.CreateInstanceReportSource()).DocumentName);

				project.Setup(p => p.EntityName).Returns("Cottage");
				Assert.Same(report, reportService.EndUserReport);
				eventAggregator.GetEvent<ClosedProjectEvent>().Publish(new SelsatiaEventArgs());
				Assert.Equal("Project: Cottage", ((EndUserReportDataSource)reportService.EndUserReport.DataSource).ProjectName);
			}
		}
	}
}
