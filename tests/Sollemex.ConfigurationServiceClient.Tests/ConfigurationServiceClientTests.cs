using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Autofac;
using Moq;
using Prism.Events;
using Selsatia.Service.HostManager;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Http;
using IGenericFactory = Selsatia.Sollemex.Universal.Interfaces.IGenericFactory;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Xunit;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Tests
{
    /// <summary>
    /// Starts the host manager on free loopback ports in a temporary folder, points the client's
    /// settings at it and builds the client as the program does: the module registry plus what the
    /// program's bootstrapper hands in.
    /// </summary>
    public class ClientFixture : IDisposable
    {
        public ClientFixture()
        {
            var root = Path.Combine(Path.GetTempPath(), "configurationclient-" + Guid.NewGuid());
            this.Configuration = new ServiceManagerConfiguration
            {
                DatabaseRootPath = Directory.CreateDirectory(Path.Combine(root, "Databases")).FullName,
                MetadataRootPath = Directory.CreateDirectory(Path.Combine(root, "Metadata")).FullName,
                ManagerPort = FreePort(),
                NotificationPort = FreePort(),
                DefaultConfigurationServicePort = FreePort(),
                BaseUrl = "/service/configuration",
                SendHttpChunked = false,
                SyncMode = "Full",
                JournalMode = "Delete",
                StartStandardService = true
            };
            ServiceHostManager.RegisterTypes(this.Configuration);
            ServiceHostManager.Run();

            Universal.Properties.Settings.Default["HostManagerServiceUri"] = $"http://127.0.0.1:{this.Configuration.ManagerPort}/service/configuration/";
            Universal.Properties.Settings.Default["HostManagerLongPollingRequestPort"] = this.Configuration.NotificationPort;

            var builder = new ContainerBuilder();
            builder.RegisterModule(new ConfigurationServiceClientModuleRegistry());
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterType<GenericFactory>().As<IGenericFactory>();
            builder.RegisterType<HttpHelper>().As<IHttpHelper>();
            builder.RegisterType<HttpClientAsyncWrapper>().As<IHttpClientAsync>();
            builder.RegisterInstance(this.Settings).As<ISettingsModel>();
            builder.RegisterInstance(new TestApplicationSettings()).As<IApplicationSettings>();
            builder.RegisterType<UnusedRepositoryFactory>().As<IRepositoryFactory>();
            builder.Register(c => new TestParser<TestProject>(EntityType.Project, id => new TestProject(id), c.Resolve<ITemplateFetcher>())).As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(p => p.Category, EntityType.Project).For(p => p.Model, typeof(TestProject)));
            builder.Register(c => new TestParser<TestPart>(EntityType.ProjectPart, id => new TestPart(id), c.Resolve<ITemplateFetcher>())).As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(p => p.Category, EntityType.ProjectPart).For(p => p.Model, typeof(TestPart)));
            this.Container = builder.Build();
        }

        public ServiceManagerConfiguration Configuration { get; }

        public TestSettings Settings { get; } = new TestSettings();

        public IContainer Container { get; }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            this.Container.Dispose();
        }

        public static XElement Project(string id, string name) =>
            new XElement(Universal.Infrastructure.XmlNamespace.Configuration + "Project",
                new XElement(Universal.Infrastructure.XmlNamespace.Configuration + "EntityId", id),
                new XElement(Universal.Infrastructure.XmlNamespace.Configuration + "Name", name));
    }

    /// <summary>
    /// The user's settings as the program keeps them, in memory.
    /// </summary>
    public class TestSettings : ISettingsModel
    {
        public string UserName { get; set; } = string.Empty;

        public DataPointDisplayStyleEnum DataPointDisplayStyle { get; set; }

        public SelsatiaObservableCollection<string> ServiceUris { get; } = new SelsatiaObservableCollection<string>();

        public string ServiceUri { get; set; }

        public string ServiceUriStringForIntegrationTests { get; set; }

        public void AddConfirmedObvobexVersionInfo(Version version)
        {
        }
    }

    public class TestApplicationSettings : IApplicationSettings
    {
        public string DevicePackagesReleaseNotesUrl => string.Empty;

        public string ObvobexReleaseNotesUrl => string.Empty;

        public Uri ReleaseInformationUri => null;

        public uint SdaTimeout => 10000;

        public bool IgnoreProxyForDeviceCommunication => true;
    }

    public class ConfigurationServiceClientTests : IClassFixture<ClientFixture>
    {
        private readonly ClientFixture fixture;

        public ConfigurationServiceClientTests(ClientFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ProjectMetadata_IsCreatedListedAndDeleted()
        {
            var metadata = this.fixture.Container.Resolve<IMetadataConfigurationServiceManager>();

            metadata.CreateProject(ClientFixture.Project("listed", "Listed"));
            Assert.Contains(metadata.GetProjectsSyndicationFeed().Entries, entry => entry.Id.Id == "listed");
            Assert.Equal("listed", metadata.Get("listed").Id.Id);

            metadata.Delete("listed");
            Assert.DoesNotContain(metadata.GetProjectsSyndicationFeed().Entries, entry => entry.Id.Id == "listed");
        }

        [Fact]
        public void GetPort_PointsTheServiceUriAtTheProjectsService()
        {
            var metadata = this.fixture.Container.Resolve<IMetadataConfigurationServiceManager>();
            metadata.CreateProject(ClientFixture.Project("ported", "Ported"));

            var port = metadata.GetPort("ported");
            this.fixture.Settings.ServiceUri = $"http://127.0.0.1:{port}/service/configuration/";

            Assert.Equal(port, metadata.GetPort("ported"));
            Assert.True(this.fixture.Container.Resolve<ICurrentSelectedServiceProvider>().Read(string.Empty).IsValid);
        }

        [Fact]
        public void Repository_CreatesUpdatesAndDeletes_AndTheCacheFollows()
        {
            var metadata = this.fixture.Container.Resolve<IMetadataConfigurationServiceManager>();
            var projectId = Guid.NewGuid().ToString();
            metadata.CreateProject(ClientFixture.Project(projectId, "Crud"));
            this.fixture.Settings.ServiceUri = $"http://127.0.0.1:{metadata.GetPort(projectId)}/service/configuration/";
            var createRepository = this.fixture.Container.Resolve<Func<Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>, Action<IRepository>, IRepository>>();
            var parts = $"projects/${projectId}/projectparts";

            using (var repository = createRepository(new Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>(), null))
            {
                repository.Create(new TestProject(new IdObject("projects/$" + projectId, projectId)) { EntityName = "Crud" });
                repository.SaveChanges(false);
                var part = new TestPart(IdObject.CreateNewId(parts)) { EntityName = "Part" };
                repository.Create(part);
                repository.SaveChanges("created");
                var collection = this.fixture.Container.Resolve<IObjectCacheFacade>().GetModelCollection(parts);
                Assert.Equal("Part", collection.OfType<TestPart>().Single().EntityName);

                var cached = repository.GetById<TestPart>(part.Id);
                cached.EntityName = "Renamed";
                repository.Update(cached);
                repository.SaveChanges("renamed");
                Assert.Equal("Renamed", repository.GetById<TestPart>(part.Id).EntityName);

                repository.Delete(cached);
                repository.SaveChanges("deleted");
                Assert.Empty(collection);
                Assert.Null(repository.GetCachedModelById<TestPart>(part.Id.Id));
            }
        }

        [Fact]
        public void RepositoryWithNewItems_SavesEachChangeOnce_AndDeletesAnUpdatedEntity()
        {
            var metadata = this.fixture.Container.Resolve<IMetadataConfigurationServiceManager>();
            var projectId = Guid.NewGuid().ToString();
            metadata.CreateProject(ClientFixture.Project(projectId, "NewItems"));
            this.fixture.Settings.ServiceUri = $"http://127.0.0.1:{metadata.GetPort(projectId)}/service/configuration/";
            var createRepository = this.fixture.Container.Resolve<Func<Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>, Action<IRepository>, IRepository>>();
            var restDataModel = this.fixture.Container.Resolve<IRestDataModel>();
            var parts = $"projects/${projectId}/projectparts";
            var part = new TestPart(IdObject.CreateNewId(parts)) { EntityName = "Part" };

            using (var repository = new Repository.RepositoryWithCurrentCreatedItemsDecorator(createRepository(new Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>(), null), restDataModel))
            {
                repository.Create(new TestProject(new IdObject("projects/$" + projectId, projectId)) { EntityName = "NewItems" });
                repository.SaveChanges(false);
                repository.Create(part);
                repository.SaveChanges("created");
                var collection = this.fixture.Container.Resolve<IObjectCacheFacade>().GetModelCollection(parts);

                var cached = repository.GetById<TestPart>(part.Id);
                cached.EntityName = "Renamed";
                repository.Update(cached);
                repository.SaveChanges("renamed");
                Assert.Equal("Renamed", collection.OfType<TestPart>().Single().EntityName);

                cached.EntityName = "Renamed again";
                repository.Update(cached);
                repository.Delete(cached);
                repository.SaveChanges("deleted");
                Assert.Empty(collection);
            }
        }

        [Fact]
        public void RepositoryWithNewItems_ListsAPendingAssociationDeleteNotAsANewAssociation()
        {
            var source = new TestPart(IdObject.CreateNewId("projects/$p/projectparts"));
            var target = new TestPart(IdObject.CreateNewId("projects/$p/projectparts"));
            var stored = new Mock<IRepository>();
            stored.Setup(r => r.GetById<TestPart>(target.Id)).Returns(target);
            stored.Setup(r => r.GetAssociatedEntities<TestPart>(source, QualifiedName.Devices)).Returns(new SelsatiaObservableCollection<TestPart>(new[] { target }));

            using (var repository = new Repository.RepositoryWithCurrentCreatedItemsDecorator(stored.Object, null))
            {
                repository.DeleteAssociation(source, target, QualifiedName.Devices);

                // The stored association is listed until the delete is saved, but not once more as a new one.
                Assert.Equal(new[] { target }, repository.GetAssociatedEntities<TestPart>(source, QualifiedName.Devices));
            }
        }

        [Fact]
        public void Undo_OfASavedBatch_TakesTheEntityOutOfTheCache_AndRedoBringsItBack()
        {
            var metadata = this.fixture.Container.Resolve<IMetadataConfigurationServiceManager>();
            var projectId = Guid.NewGuid().ToString();
            metadata.CreateProject(ClientFixture.Project(projectId, "Undo"));
            this.fixture.Settings.ServiceUri = $"http://127.0.0.1:{metadata.GetPort(projectId)}/service/configuration/";
            var createRepository = this.fixture.Container.Resolve<Func<Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>, Action<IRepository>, IRepository>>();
            var provider = this.fixture.Container.Resolve<ICurrentSelectedServiceProvider>();
            var cache = this.fixture.Container.Resolve<IObjectCacheFacade>();
            var part = new TestPart(IdObject.CreateNewId($"projects/${projectId}/projectparts")) { EntityName = "Part" };

            using (var repository = createRepository(new Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>(), null))
            {
                repository.Create(new TestProject(new IdObject("projects/$" + projectId, projectId)) { EntityName = "Undo" });
                repository.SaveChanges(false);
                repository.Create(part);
                repository.SaveChanges("created");
            }

            Assert.NotNull(cache.GetCachedModel(part.Id.Id));
            cache.ExecuteServiceRequest(provider.Create(this.OperationLink(provider, $"projects/${projectId}/undostack", "/undo?")));
            Assert.Null(cache.GetCachedModel(part.Id.Id));
            cache.ExecuteServiceRequest(provider.Create(this.OperationLink(provider, $"projects/${projectId}/undostack", "/redo?")));
            Assert.Equal("Part", ((TestPart)cache.GetCachedModel(part.Id.Id)).EntityName);
        }

        [Fact]
        public void NewProject_IsRaisedToSubscribersThroughTheWebSocket()
        {
            var registration = this.fixture.Container.Resolve<IProjectRegistration>();
            var received = new ManualResetEventSlim();
            SimpleSyndicationItem project = null;
            registration.NewProjectEvent += (sender, args) =>
            {
                project = args.Project;
                received.Set();
            };

            this.fixture.Container.Resolve<IMetadataConfigurationServiceManager>().CreateProject(ClientFixture.Project("announced", "Announced"));

            Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("announced", project.Id.Id);
        }

        [Fact]
        public void EntityChange_IsRaisedToSubscribersThroughTheLongPoll()
        {
            var metadata = this.fixture.Container.Resolve<IMetadataConfigurationServiceManager>();
            var projectId = Guid.NewGuid().ToString();
            metadata.CreateProject(ClientFixture.Project(projectId, "Polled"));
            this.fixture.Settings.ServiceUri = $"http://127.0.0.1:{metadata.GetPort(projectId)}/service/configuration/";
            var createRepository = this.fixture.Container.Resolve<Func<Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>, Action<IRepository>, IRepository>>();
            var manager = this.fixture.Container.Resolve<Interfaces.ServiceEventHandling.IServiceEventManager>();
            var client = this.fixture.Container.Resolve<Interfaces.ServiceEventHandling.IServiceEventClient>();
            var received = new ManualResetEventSlim();
            var part = new TestPart(IdObject.CreateNewId($"projects/${projectId}/projectparts")) { EntityName = "Part" };
            var raise = client.ResponseHandle;
            client.ResponseHandle = xml =>
            {
                if (xml.ToString().Contains(part.Id.Id))
                    received.Set();
                raise(xml);
            };

            manager.SubscribeCollection($"projects/${projectId}/projectparts", true);
            using (var repository = createRepository(new Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>(), null))
            {
                repository.Create(new TestProject(new IdObject("projects/$" + projectId, projectId)) { EntityName = "Polled" });
                repository.SaveChanges(false);
                repository.Create(part);
                repository.SaveChanges("created");
            }

            Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void EntityChange_StillArrivesThroughTheLongPoll_AfterHandlingAReplyFailed()
        {
            var metadata = this.fixture.Container.Resolve<IMetadataConfigurationServiceManager>();
            var projectId = Guid.NewGuid().ToString();
            metadata.CreateProject(ClientFixture.Project(projectId, "Failed"));
            this.fixture.Settings.ServiceUri = $"http://127.0.0.1:{metadata.GetPort(projectId)}/service/configuration/";
            var createRepository = this.fixture.Container.Resolve<Func<Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>, Action<IRepository>, IRepository>>();
            var manager = this.fixture.Container.Resolve<Interfaces.ServiceEventHandling.IServiceEventManager>();
            var client = this.fixture.Container.Resolve<Interfaces.ServiceEventHandling.IServiceEventClient>();
            var received = new ManualResetEventSlim();
            var failed = false;
            var part = new TestPart(IdObject.CreateNewId($"projects/${projectId}/projectparts")) { EntityName = "Part" };
            var raise = client.ResponseHandle;
            client.ResponseHandle = xml =>
            {
                // The first reply that carries the part fails to be handled, as a parser that throws would.
                if (xml.ToString().Contains(part.Id.Id) && !failed)
                {
                    failed = true;
                    throw new InvalidOperationException("not handled");
                }
                if (xml.ToString().Contains(part.Id.Id))
                    received.Set();
                raise(xml);
            };

            manager.SubscribeCollection($"projects/${projectId}/projectparts", true);
            using (var repository = createRepository(new Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>(), null))
            {
                repository.Create(new TestProject(new IdObject("projects/$" + projectId, projectId)) { EntityName = "Failed" });
                repository.SaveChanges(false);
                repository.Create(part);
                repository.SaveChanges("created");
            }

            Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
            Assert.True(failed);
        }

        [Fact]
        public void LongPoll_WaitsBeforeReconnecting_WhileTheServiceIsUnreachable()
        {
            this.fixture.Settings.ServiceUri = $"http://127.0.0.1:{ClientFixture.FreePort()}/service/configuration/";
            var createWebClient = this.fixture.Container.Resolve<Func<Interfaces.IWebClient>>();
            var requests = 0;

            using (var client = new ServiceEventHandling.ServiceEventClient(this.fixture.Container.Resolve<ICurrentSelectedServiceProvider>(), () => { Interlocked.Increment(ref requests); return createWebClient(); }, null))
            {
                client.Subscribe(new XElement("Subscribe"));
                Thread.Sleep(1500);
            }

            Assert.InRange(requests, 1, 2);
        }

        /// <summary>
        /// The operation link of the undo stack entry that the program's undo and redo buttons use.
        /// </summary>
        private string OperationLink(ICurrentSelectedServiceProvider provider, string undoStackUri, string kind)
        {
            using (var reader = provider.Read(undoStackUri).DataResponse.CreateReader())
            {
                return Cache.SyndicationHandler.CreateSyndicationFeed(reader).Entries
                    .Select(entry => (string)entry.Content.Descendants(Universal.Infrastructure.XmlNamespace.Configuration + "OperationLink").FirstOrDefault() ?? string.Empty)
                    .Last(link => link.Contains(kind));
            }
        }
    }
}
