using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml;
using System.Xml.Linq;
using Autofac;
using Autofac.Builder;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.HelpSystem;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Xunit;

namespace Selsatia.Sollemex.Tests
{
	/// <summary>
	/// The program's start, help and error texts through its own classes where they run without WPF. The language settings and
	/// the dialogs of the unhandled-exception handling live in App (a WPF Application) and the top menu's view model
	/// sets WPF visibilities and binds WPF routed commands, which Mono lacks: the exception texts App shows are run here.
	/// </summary>
	public class StartUpHelpAndErrorTextTests
	{
		/// <summary>
		/// StartUpArgsHandler.Execute itself can't run under Mono: its state machine names the busy cursor of the file import
		/// (System.Windows.Input.Cursor, PresentationCore). The handler the program resolves and the start-up project it
		/// makes from the arguments are run.
		/// </summary>
		[Fact]
		public void StartUpProjectGivenAsArgumentIsReadByTheHandlerThatKeepsTheAssistantStateUnsaved()
		{
			var builder = StartTests.ProgramRegistrations(new StartTests.ProgramStart(), new List<System.Reflection.Assembly>());
			// As Bootstrapper.ConfigureContainerBuilder registers it (that method can't run under Mono, see StartTests).
			builder.RegisterType<StartUpValuesBuffer>().As<IStartUpValuesBuffer>();
			builder.RegisterInstance(Mock.Of<IWorkbenchViewModel>());
			builder.RegisterInstance(Mock.Of<IStartUpArgsProvider>());
			// The assistant's services come from the SyriTro registry, which names WPF views.
			builder.RegisterInstance(Mock.Of<IAssistantNavigationState>());
			builder.RegisterInstance(Mock.Of<IObvobexMode>());
			var container = builder.Build(ContainerBuildOptions.IgnoreStartableComponents);

			Assert.Equal("StartUpArgsHandlerWithoutAssistantStatePersistence", container.Resolve<IStartUpArgsHandler>().GetType().Name);
			var args = "<IObvobexStartUpProject><ProjectID><Uri>http://127.0.0.1:8882/service/configuration/projects/7</Uri><Id>7</Id></ProjectID>"
				+ "<ProjectName>House</ProjectName><ServiceUrl>http://127.0.0.1:8882/service/configuration/</ServiceUrl></IObvobexStartUpProject> ";
			var project = container.Resolve<Func<XElement, IObvobexStartUpProject>>()(XDocument.Parse(args).Element(nameof(IObvobexStartUpProject)));
			Assert.Equal("House", project.ProjectName);
			Assert.Equal("http://127.0.0.1:8882/service/configuration/", project.ServiceUrl);
		}

		/// <summary>
		/// The configuration service's entry document (the root entry it writes with the category servicedocument) is read
		/// into the service entry point by the parser Core registers for that category, as the client's cache reads entries.
		/// </summary>
		[Fact]
		public void ServiceEntryDocumentIsReadIntoTheServiceEntryPoint()
		{
			var container = StartTests.ProgramRegistrations(new StartTests.ProgramStart(), new List<System.Reflection.Assembly>()).Build(ContainerBuildOptions.IgnoreStartableComponents);
			const string Root = "http://127.0.0.1:8882/service/configuration/projects/7/";
			var feed = SyndicationHandler.CreateSyndicationFeed(XmlReader.Create(new StringReader("<feed xmlns='http://www.w3.org/2005/Atom'><id>configuration</id>"
				+ $"<link rel='self' href='{Root}'/><entry><id>{Root}</id><link rel='self' href='{Root}'/><category term='servicedocument'/>"
				+ "<content type='application/xml'><conf>dummy data</conf></content></entry></feed>")));
			var entry = feed.Entries.Single();

			var model = container.Resolve<IParserRegistration>().GetSuitableParser(entry.Category, entry.Content).Create(entry);
			Assert.IsAssignableFrom<IServiceEntryPoint>(model);
			Assert.Equal(Root, model.Id.Id);
		}

		[Fact]
		public void HelpOpensTheChapterOfTheHelpFolderAndReportsABrowserThatDoesNotStart()
		{
			var browser = new Mock<ILinkBrowserProvider>();
			var notifier = new Mock<IAsyncResultNotifier>();
			var help = new HelpProvider(browser.Object, new HelpUrlProvider(), notifier.Object);

			// The link browser hands the address on with '#' for "%23", as the fragment of the chapter.
			help.CreateHelpBrowserRequest().OpenHelp("devices.htm#add#more");
			browser.Verify(b => b.Open(It.Is<Uri>(u => u.IsFile && u.AbsoluteUri.Replace("%23", "#").EndsWith("/Help/en-GB/devices.htm#add"))));

			browser.Setup(b => b.Open(It.IsAny<Uri>())).Throws<InvalidOperationException>();
			help.Show(null);
			browser.Verify(b => b.Open(It.Is<Uri>(u => u.AbsoluteUri.EndsWith("/Help/en-GB/index.htm"))));
			notifier.Verify(n => n.Notify(Resources.Resources.CouldNotStartBrowserForHelp, InfoMessageEventLevel.Error));
		}

		[Fact]
		public void AnUnreachableServiceIsExplainedWithItsHost()
		{
			var texts = ExceptionLocalizer.Localize(new ServiceConnectorException("http://127.0.0.1:8882/service/configuration/projects", HttpMethod.Get, null));

			Assert.Equal(6, texts.Length);
			Assert.Equal(string.Format(Resources.Resources.ServiceNotAvailable, "127.0.0.1"), texts[0]);
			Assert.Equal(Resources.Resources.ServiceNotAvailableHelpTryFollowing, texts[1]);
		}
	}
}
