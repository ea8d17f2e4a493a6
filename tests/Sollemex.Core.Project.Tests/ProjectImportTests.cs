using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Project.ProjectConverter;
using Selsatia.Sollemex.Core.Project.ViewModels;
using Xunit;

namespace Selsatia.Sollemex.Core.Project.Tests
{
	/// <summary>
	/// The imports run as the program starts them: through the project creation service and the result dialog's view
	/// model that CoreProjectModuleRegistry registers.
	/// </summary>
	public class ProjectImportTests
	{
		private const string TerminalExport =
			"<configuration><header><file><version>{0}</version><hash>4711</hash></file><terminal><version>2.4</version><instance>Office</instance></terminal></header>" +
			"<projects><project><id>1</id><name>House</name><system_id>1</system_id><floors><floor><id>2</id><name>Ground floor</name>" +
			"<rooms><room><id>3</id><name>Kitchen</name><type_id>3</type_id></room></rooms></floor></floors></project></projects></configuration>";

		private readonly IContainer container;

		public ProjectImportTests()
		{
			// The registrations CoreProjectModuleRegistry makes for these jobs: its Load does not run under Mono, as it also
			// registers the processing view models, which derive from a WPF type.
			var builder = new ContainerBuilder();
			var creationService = typeof(CoreProjectModule).Assembly.GetType("Selsatia.Sollemex.Core.Project.ProjectCreation.ProjectCreationService");
			builder.RegisterType(creationService).As<IProjectCreationService>();
			builder.RegisterType(typeof(CoreProjectModule).Assembly.GetType("Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Parser.ConfigurationParserV1")).Keyed<ProjectConverter.Json.Parser.IConfigurationParser>(1);
			builder.RegisterType<ProjectConverter.Json.JsonFactory>().As<ProjectConverter.Json.IJsonFactory>();
			builder.RegisterType<ProjectConverter.Terminal.Parser.ConfigurationParserV1>().Keyed<ProjectConverter.Terminal.Parser.IConfigurationParser>(1);
			builder.RegisterType<ProjectConverter.Terminal.Parser.TerminalMappingParser>().As<ProjectConverter.Terminal.Parser.ITerminalMappingParser>();
			builder.RegisterType<ProjectConverter.Terminal.Rules.TerminalMappingService>().As<ProjectConverter.Terminal.Rules.ITerminalMappingService>();
			builder.RegisterType<ProjectConverter.Terminal.TerminalFactory>().As<ProjectConverter.Terminal.ITerminalFactory>();
			builder.RegisterType<ProjectConverter.Template.Parser.ConfigurationParserV1>().As<ProjectConverter.Template.Parser.IConfigurationParser>();
			builder.RegisterType<ProjectConverter.Template.ProjectTemplateFactory>().As<ProjectConverter.Template.IProjectTemplateFactory>();
			builder.RegisterType<Prism.Events.EventAggregator>().As<Prism.Events.IEventAggregator>();
			AbsentServices.Register(builder, creationService, typeof(ProjectConverter.Terminal.TerminalFactory), typeof(ProjectConverter.Template.ProjectTemplateFactory), typeof(ProjectConverter.Json.JsonFactory));
			this.container = builder.Build();
		}

		[Fact]
		public async Task TerminalImportReadsTheExportAndReportsTheMissingVisualizationDevice()
		{
			var result = await this.Import(string.Format(TerminalExport, "2.0.0"), service => service.CreateProjectFromTerminal);

			Assert.Equal(ConversionResultEnum.Failed, result.Result);
			Assert.Contains(result.ResultDetails.Information, detail => detail.Content<string>() == "File hash: 4711");
			Assert.Contains(result.ResultDetails.Information, detail => detail.Content<string>() == "Terminal instance: Office");
			Assert.Equal("No device package for a visualization device was found.", result.ResultDetails.Errors.Single().Content<string>());

			var dialog = ResultDialog(FileImportContext.Terminal, result);
			Assert.Equal(result.Message, dialog.HeaderText);
			Assert.Equal(result.ResultDetails.Errors.Select(detail => detail.Content<string>()), dialog.ResultEntries.Select(entry => entry.Text));
		}

		[Fact]
		public void DeviceImportReportsTheOfflineDevicesOfTheBusScanWithTheirLine()
		{
			const string Scan = "{ \"ProjectSettings\": { \"Name\": \"Scan\", \"VisualizationSettings\": true }, " +
				"\"TypedElements\": [ { \"Id\": 10, \"Name\": \"Line 1\", \"Type\": \"FunctionalInstallationVersions\", \"SubType\": \"DcsLine\" } ], " +
				"\"OfflineComponents\": [ { \"BusAddress\": \"1.1.5\", \"RefIds\": [ 10 ] } ] }";

			var conversion = this.container.Resolve<ProjectConverter.Json.IJsonFactory>().CreateModel(new MemoryStream(Encoding.UTF8.GetBytes(Scan)));
			Assert.Equal(ConversionResultEnum.PartialSuccess, conversion.Result);

			// The result dialog as the device import shows it; the package service only names unsupported devices.
			var dialog = new ProjectCreationResultViewModel(conversion.Details, string.Empty, (mismatch, packageId) => new UnknownEntryViewModel(mismatch, packageId, null), null, null);
			var offline = Assert.Single(dialog.FailedEntries);
			Assert.Equal(new[] { "1.1.5", "Line 1", "Bus Scan Report Remark Offline" }, new[] { offline.BusAddress, offline.Line, offline.Remark });

			// An offline device on no bus line, in a scan whose devices carry no ids, is reported with an empty line.
			const string Unlined = "{ \"ProjectSettings\": { \"Name\": \"Scan\", \"VisualizationSettings\": true }, \"TypedElements\": [ ], " +
				"\"Devices\": [ { \"PackageId\": \"a\" }, { \"PackageId\": \"b\" } ], \"OfflineComponents\": [ { \"BusAddress\": \"1.1.6\", \"RefIds\": [ ] } ] }";
			conversion = this.container.Resolve<ProjectConverter.Json.IJsonFactory>().CreateModel(new MemoryStream(Encoding.UTF8.GetBytes(Unlined)));
			Assert.Equal(ConversionResultEnum.PartialSuccess, conversion.Result);
			offline = Assert.Single(new ProjectCreationResultViewModel(conversion.Details, string.Empty, (mismatch, packageId) => new UnknownEntryViewModel(mismatch, packageId, null), null, null).FailedEntries);
			Assert.Equal(new[] { "1.1.6", string.Empty }, new[] { offline.BusAddress, offline.Line });
		}

		[Fact]
		public void DeviceImportTakesASettingGivenAsNullAsNotGiven()
		{
			const string Scan = "{ \"ProjectSettings\": { \"Name\": \"Scan\", \"VisualizationSettings\": true, \"TimerSettings\": null }, \"TypedElements\": [ ] }";

			var conversion = this.container.Resolve<ProjectConverter.Json.IJsonFactory>().CreateModel(new MemoryStream(Encoding.UTF8.GetBytes(Scan)));
			Assert.Equal(ConversionResultEnum.Success, conversion.Result);
			Assert.Contains(conversion.Details.Information, detail => detail.Content<string>() == "TimerSettings was not given and set to default.");
		}

		[Fact]
		public async Task TerminalImportRefusesAnUnreadableFileAndAnUnsupportedTerminalVersion()
		{
			var unreadable = await this.Import("no export", service => service.CreateProjectFromTerminal);
			Assert.Equal(ConversionResultEnum.Failed, unreadable.Result);
			Assert.Equal("The file could not be read as a terminal project.", unreadable.ResultDetails.Errors.Single().Content<string>());

			var unsupported = await this.Import(string.Format(TerminalExport, "7.0.0"), service => service.CreateProjectFromTerminal);
			Assert.Contains(unsupported.ResultDetails.Errors, detail => detail.Content<string>() == "The terminal version 7 of the project \"House\" is not supported.");
		}

		[Fact]
		public void TerminalMappingAnswersNoMatchForATerminalVersionWithoutRules()
		{
			var mapping = this.container.Resolve<ProjectConverter.Terminal.Rules.ITerminalMappingService>();

			Assert.NotNull(mapping.GetMatchingRoom(2, 3));
			Assert.Null(mapping.GetMatchingRoom(7, 3));
			Assert.False(mapping.ValidateDeviceMapping(7, "visu-1.0.0.0-10"));
			Assert.Null(mapping.GetMatchingFunction(7, "visu-1.0.0.0-10", 1));
		}

		[Fact]
		public async Task TemplateImportRefusesAnUnreadableFileAndAnUnknownVersion()
		{
			var unreadable = await this.Import("<root><fileFormatVersion>1.0", service => service.CreateProjectFromTemplate);
			Assert.Equal(ConversionResultEnum.Failed, unreadable.Result);
			Assert.Equal("The project template file could not be read.", unreadable.Message);

			var unknown = await this.Import("<root><fileFormatVersion>2.0</fileFormatVersion></root>", service => service.CreateProjectFromTemplate);
			Assert.Equal(ConversionResultEnum.Failed, unknown.Result);
			Assert.Equal("The file format version of the project template is not supported.", unknown.ResultDetails.Errors.Single().Content<string>());

			var dialog = ResultDialog(FileImportContext.Template, unknown);
			Assert.Equal("The file format version of the project template is not supported.", dialog.ResultEntries.Single().Text);
		}

		/// <summary>
		/// The result dialog as the import operations create it; its dialog service (WPF windows) is not called here and
		/// does not load under Mono.
		/// </summary>
		private static IFileImportResultViewModel ResultDialog(FileImportContext context, IProjectCreationResult result)
		{
			return new FileImportResultViewModel(context, result, null, null);
		}

		private async Task<IProjectCreationResult> Import(string content, System.Func<IProjectCreationService, System.Func<string, Task<IProjectCreationResult>>> import)
		{
			var file = Path.GetTempFileName();
			try
			{
				File.WriteAllText(file, content);
				return await import(this.container.Resolve<IProjectCreationService>())(file);
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
