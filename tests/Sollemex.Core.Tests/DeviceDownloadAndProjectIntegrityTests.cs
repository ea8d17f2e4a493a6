using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.ProjectIntegrity;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Http;
using System.IO.Compression;
using Selsatia.Sollemex.ConfigurationServiceClient.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Collections;
using Xunit;
using IDownloadOperation = Selsatia.Sollemex.Core.Contracts.Commissioning.IDownloadOperation;
using IHttpClient = Selsatia.Sollemex.Core.Contracts.Http.IHttpClient;

namespace Selsatia.Sollemex.Core.Tests
{
	/// <summary>
	/// Work in progress, commissioning download, device HTTP and project integrity,
	/// through Core's services as CoreModuleRegistry wires them.
	/// </summary>
	public class DeviceDownloadAndProjectIntegrityTests
	{
		private static IContainer Build(Action<ContainerBuilder> host)
		{
			var builder = new ContainerBuilder();
			builder.RegisterModule<CoreModuleRegistry>();
			host(builder);
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}

		/// <summary>
		/// A plugin that answers false blocks; true and null (undecided) do not, and then no dialog
		/// is shown. The dialog itself is a WPF window and does not run here.
		/// </summary>
		[Fact]
		public void WorkInProgress_PluginsThatDoNotBlock_LetTheCloseGoAheadWithoutDialog()
		{
			var allowing = Fake<IWorkInProgressPlugin>.Create((name, args) => name == "get_CanCloseProject" ? true : null);
			var undecided = Fake<IWorkInProgressPlugin>.Create();
			using (var container = Build(host =>
			{
				host.RegisterInstance(allowing).As<IWorkInProgressPlugin>();
				host.RegisterInstance(undecided).As<IWorkInProgressPlugin>();
				host.Register<IViewController>(c => throw new InvalidOperationException("no dialog expected"));
			}))
			{
				var service = container.Resolve<IWorkInProgressService>();

				Assert.False(service.CheckCanCloseProject());
				Assert.False(service.CheckCanCloseObvobex());
			}
		}

		[Fact]
		public void Download_PostsTheStreamToTheDeviceImport_AndReportsAcceptedAsWarning()
		{
			var port = FreePort();
			var saved = new List<string>();
			var device = Fake<IPhysicalDeviceModel>.Create((name, args) => { saved.Add(name); return name == "get_DeviceId" ? "dev1" : null; });
			using (var listener = Listen(port, HttpStatusCode.Accepted, "check the wiring"))
			using (var container = Build(host => RegisterDevice(host, port, saved)))
			{
				var operation = container.Resolve<IDownloadOperation>();
				var result = operation.DownloadAsync(device, new MemoryStream(Encoding.UTF8.GetBytes("project")), false, CancellationToken.None).Result;

				Assert.Equal(ErrorLevel.Warning, result.Level);
				Assert.Equal("check the wiring", result.Information);
				Assert.Equal("POST /api/configuration/operations/import project", listener.Result);
				Assert.Contains("set_LastDownload", saved);
				Assert.Contains("SaveChanges", saved);
				Assert.Null(operation.DownloadAsync(device, null, false, CancellationToken.None).Result);
			}
		}

		[Fact]
		public void Download_DeviceError_IsReturnedAsErrorResult()
		{
			var port = FreePort();
			using (Listen(port, HttpStatusCode.BadRequest, "wrong file"))
			using (var container = Build(host => RegisterDevice(host, port, new List<string>())))
			{
				var result = container.Resolve<IDownloadOperation>()
					.DownloadAsync(Fake<IPhysicalDeviceModel>.Create(), new MemoryStream(new byte[1]), false, CancellationToken.None).Result;

				Assert.Equal(ErrorLevel.Error, result.Level);
				Assert.Equal("wrong file", result.Information);
			}
		}

		[Fact]
		public void HttpClient_PostReturnsTheDeviceStatusAndBody_EvenOnServerError()
		{
			var port = FreePort();
			using (var listener = Listen(port, HttpStatusCode.InternalServerError, "failed"))
			using (var container = Build(host => { }))
			{
				var response = new MemoryStream();
				var status = container.Resolve<IHttpClient>().Post(new Uri($"http://127.0.0.1:{port}/upload"), new MemoryStream(Encoding.UTF8.GetBytes("data")), "text/plain", response);

				Assert.Equal(500, status);
				Assert.Equal("failed", Encoding.UTF8.GetString(response.ToArray()));
				Assert.Equal("POST /upload data", listener.Result);
			}
		}

		/// <summary>
		/// A device without a password of its own is reached with the project's password, so a new
		/// password is set from that one, and the device then keeps the new one.
		/// </summary>
		[Fact]
		public void DevicePassword_DeviceWithoutItsOwn_IsChangedFromTheProjectPassword()
		{
			var projectPassword = new SecureString();
			var newPassword = new SecureString();
			SecureString sentAsOld = null;
			var accepted = Fake<IConnectionCommandResult<IGdsResponseForChangePassword>>.Create((name, args) => name == "get_Success" ? true : null);
			var connection = Fake<IStatefulDeviceConnection>.Create((name, args) =>
			{
				sentAsOld = name == "ChangePassword" ? (SecureString)args[1] : sentAsOld;
				return name == "ChangePassword" ? Task.FromResult(accepted) : null;
			});
			using (var container = Build(host =>
			{
				host.RegisterInstance(Fake<IStatefulConnectionPool>.Create((name, args) => name == "GetConnection" ? connection : null)).As<IStatefulConnectionPool>();
				host.RegisterInstance(Fake<IProjectPasswordService>.Create((name, args) => name == "GetCachedPassword" ? projectPassword : null)).As<IProjectPasswordService>();
			}))
			{
				var passwords = container.Resolve<IDevicePasswordService>();

				Assert.True(passwords.ApplyNewPassword("dev1", newPassword).Result.Success);
				Assert.Same(projectPassword, sentAsOld);
				Assert.Same(newPassword, passwords.GetPassword("dev1"));
			}
		}

		/// <summary>
		/// On a project password change, a device snapshot whose decryption with the old password gives no stream is
		/// left as it is and not overwritten.
		/// </summary>
		[Fact]
		public void PasswordChange_SnapshotThatDecryptsToNothing_IsNotOverwritten()
		{
			var contracts = typeof(ISnapshotPersistenceService).Assembly;
			var resultType = contracts.GetType("Selsatia.Sollemex.Core.Contracts.Commissioning.ICommissioningCryptoResult", true);
			var cryptoType = contracts.GetType("Selsatia.Sollemex.Core.Contracts.Commissioning.ICommissioningCryptoService", true);
			object Proxy(Type type, Func<string, object[], object> answer) => typeof(Fake<>).MakeGenericType(type).GetMethod("Create").Invoke(null, new object[] { answer });
			var nothing = Proxy(resultType, (name, args) => null);
			var encrypted = Proxy(resultType, (name, args) => new MemoryStream());
			var device = Fake<IPhysicalDeviceModel>.Create((name, args) => name == "get_DeviceId" ? "dev1" : null);
			var devices = Fake<IObservableCollection<IPhysicalDeviceModel>>.Create((name, args) => name == "GetEnumerator" ? new List<IPhysicalDeviceModel> { device }.GetEnumerator() : null);
			var updates = 0;
			var builder = new ContainerBuilder();
			builder.RegisterType(typeof(CoreModuleRegistry).Assembly.GetType("Selsatia.Sollemex.Core.Security.SnapshotReEncryption", true)).As<IReEncryptionService>();
			builder.RegisterInstance(Proxy(cryptoType, (name, args) => name == "Decrypt" ? nothing : encrypted)).As(cryptoType);
			builder.RegisterInstance(Fake<IDevicesCollectionProvider>.Create((name, args) => devices));
			builder.RegisterInstance(Fake<ISnapshotPersistenceService>.Create((name, args) =>
				name == "GetLastCommissioningProjectZip" ? new MemoryStream(new byte[] { 1 }) : name == "UpdateSnapshots" ? Task.FromResult(++updates) : null));
			using (var container = builder.Build())
			{
				container.Resolve<IReEncryptionService>().Execute(new SecureString(), new SecureString(), Fake<IProjectModel>.Create(), null);
			}

			Assert.Equal(0, updates);
		}

		/// <summary>
		/// Pairing asks whether the project uses the device's system: a project holding only KNX
		/// settings uses KNX and not the alarm system.
		/// </summary>
		[Fact]
		public void SystemSettings_ProjectWithoutTheSystemsSettings_DoesNotUseIt()
		{
			var knx = Fake<ISystemSettingsModel>.Create((name, args) => name == "get_SystemType" ? SystemTypeEnum.Knx : null);
			var repository = Fake<IRepository>.Create((name, args) => name == "GetChildCollection" ? new SelsatiaObservableCollection<ISystemSettingsModel>(new List<ISystemSettingsModel> { knx }) : null);
			using (var container = Build(host => { }))
			{
				var retriever = container.Resolve<ISystemSettingsRetriever>();
				var project = Fake<IProjectModel>.Create();

				Assert.True(retriever.IsUsingSystem(project, SystemTypeEnum.Knx, repository));
				Assert.False(retriever.IsUsingSystem(project, SystemTypeEnum.Alarm, repository));
			}
		}

		/// <summary>
		/// A view setting kept across starts that the program's settings do not hold (the DualTec
		/// detach dialog's "do not show again") is not stored and reads as its default.
		/// </summary>
		[Fact]
		public void ViewSettings_PersistentSettingTheProgramDoesNotHold_ReadsAsDefault()
		{
			using (var container = Build(host => { }))
			{
				var settings = container.Resolve<IViewSettingsRepository>();
				settings.SetWithPersistence("DoNotShowDualTecDetachDialog", true);

				Assert.False(settings.GetWithPersistence<bool>("DoNotShowDualTecDetachDialog"));
				Assert.False(settings.Contains("DoNotShowDualTecDetachDialog"));
			}
		}

		[Fact]
		public void ProjectIntegrity_RepairerMessagesPass_RuleMessagesFail_OnlyProjectObjectsAreChecked()
		{
			var inProject = Fake<IServiceObject>.Create();
			var outside = Fake<IServiceObject>.Create();
			var repository = Fake<IRepository>.Create((name, args) => name == "GetAllServiceObjects" ? new[] { inProject, outside } : null);
			var checkedObjects = new List<IServiceObject>();
			var repairer = Fake<IProjectIntegrityRepairer>.Create((name, args) => name == "CheckAndRepair" ? new[] { "repaired", string.Empty } : null);
			var rule = Fake<IProjectIntegrityRule>.Create((name, args) => name == "Validate" ? Checked(checkedObjects, args[0]) : null);
			var service = new ProjectIntegrityService(
				new[] { repairer },
				new[] { rule },
				Fake<IRepositoryFactory>.Create((name, args) => name == "CreateRepository" ? repository : null),
				Fake<ICurrentProjectProvider>.Create((name, args) => name == "IsInProject" ? args[0] == inProject : null));

			Assert.True(service.Repair());
			Assert.Equal(new[] { "repaired" }, service.ValidationMessages);
			Assert.False(service.RepairAndValidate());
			Assert.Equal(new[] { "repaired", "broken" }, service.ValidationMessages);
			Assert.Equal(new[] { inProject }, checkedObjects);
		}

		[Fact]
		public void ProjectIntegrity_ComponentWithoutTypeUrn_IsReportedWithDeleteHint()
		{
			var blank = Fake<IComponentModel>.Create((name, args) => name == "get_TypeUrn" ? " " : name == "get_EntityName" ? "Lamp" : null);
			var filled = Fake<IComponentModel>.Create((name, args) => name == "get_TypeUrn" ? "urn:lamp" : null);
			var repository = Fake<IRepository>.Create((name, args) => name == "GetParents" ? new IServiceObject[0] : null);

			var messages = new ComponentModelBaseRule().Validate(new List<IServiceObject> { blank, filled }, repository).ToList();

			Assert.Equal(string.Empty, messages[1]);
			Assert.Contains("TypeUrn from ", messages[0]);
			Assert.EndsWith("'Lamp' must not be empty. You may have to remove it and create it anew.", messages[0]);
		}

		/// <summary>
		/// Repairing a function timer whose scene points name data points the project lacks clears
		/// the timer once and reports it once. The collections are plain lists: Mono cannot raise the
		/// observable collections' change events (they observe through WPF's weak events).
		/// </summary>
		[Fact]
		public void ProjectIntegrity_FunctionTimerWithMissingDataPoints_IsClearedOnRepair()
		{
			var points = new List<ISceneDataPoint>
			{
				Fake<ISceneDataPoint>.Create((name, args) => name == "get_EntityId" ? "00000000-0000-0000-0000-000000000001" : null),
				Fake<ISceneDataPoint>.Create((name, args) => name == "get_EntityId" ? "00000000-0000-0000-0000-000000000002" : null),
			};
			var scenePoints = Fake<IDeferredEventingObservableCollection<ISceneDataPoint>>.Create((name, args) =>
			{
				if (name == "Clear")
				{
					points.Clear();
				}

				return name == "GetEnumerator" ? points.GetEnumerator() : null;
			});
			var timer = Fake<IFunctionTimerModel>.Create((name, args) => name == "get_SceneDataPoints" ? scenePoints : null);
			var function = Fake<IFunctionModel>.Create((name, args) => name == "get_AssignmentSelection" ? DataAssignmentSelection.Scene : null);
			var repository = Fake<IRepository>.Create((name, args) => name == "GetAssociatedEntities" ? new SelsatiaObservableCollection<IFunctionModel>(new List<IFunctionModel> { function }) : null);

			var messages = new FunctionTimerDependencyReferenceRule(Fake<IFunctionService>.Create()).CheckAndRepair(new List<IServiceObject> { timer }, repository).ToList();

			Assert.EndsWith("The  function timer was cleared.", Assert.Single(messages));
			Assert.Empty(points);
		}

		/// <summary>
		/// The merge reads the device's active project: an association file in a known layout becomes
		/// one parsed link; one in another layout is skipped.
		/// </summary>
		[Fact]
		public void UserDataRepository_ParsesTheAssociationsOfKnownLayoutsFromTheDeviceProject()
		{
			string Id(int n) => "00000000-0000-0000-0000-00000000000" + n;
			var zip = new MemoryStream();
			using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			{
				foreach (var path in new[] { $"projects/${Id(1)}/channelviews/${Id(2)}/channels/${Id(3)}", $"projects/${Id(1)}/unknown/${Id(4)}" })
				{
					using (var writer = new StreamWriter(archive.CreateEntry(path + ".assoc").Open()))
					{
						writer.Write($"<Association xmlns='{XmlNamespace.Configuration}' removable='false' uaid='channels' uid='{Id(3)}' selfurl='{path}'><End href='projects/${Id(1)}/channels/${Id(5)}' uid='{Id(5)}' cat='channel' sortindex='1'/></Association>");
					}
				}
			}

			zip.Position = 0;
			var project = Fake<IImportedProject>.Create((name, args) => name == "get_ProjectZipStream" ? zip : null);
			var read = Fake<IConnectionCommandResult<IImportedProject>>.Create((name, args) => name == "get_Success" ? true : name == "get_Result" ? project : null);
			var device = Fake<IStatefulDeviceConnection>.Create((name, args) => name == "GetActiveProject" ? Task.FromResult(read) : null);
			using (var container = Build(host =>
			{
				host.RegisterType<AssociationLinkParser>().As<IAssociationLinkParser>();
				host.RegisterType<AssociationLinkSorted>().As<IAssociationLink>();
				host.RegisterType<BidirectionalAssociationMember>().As<IBidirectionalAssociationMember>();
				host.RegisterInstance(Fake<IParserRegistration>.Create((name, args) => new IEntityParser[0])).As<IParserRegistration>();
				host.RegisterInstance(Fake<IMajorChangeService>.Create()).As<IMajorChangeService>();
				host.RegisterInstance(Fake<IKeyFactory>.Create()).As<IKeyFactory>();
				host.RegisterInstance(Fake<IProjectDataCompleterService>.Create()).As<IProjectDataCompleterService>();
			}))
			using (var userData = container.Resolve<Func<string, IStatefulDeviceConnection, IUserDataRepository>>()(Id(1), device))
			{
				var link = Assert.Single(userData.GetAssociations().Result);
				Assert.Equal($"projects/${Id(1)}/channelviews/${Id(2)}/channels/${Id(3)}", link.Id.UriString);
				Assert.False(link.Deletable);
				var end = Assert.Single(link.AssociationMembers);
				Assert.Equal(Id(5), end.IdObject.Id);
				Assert.Equal(EntityType.Channel, end.Category);
			}
		}

		/// <summary>
		/// A device that does not hand out its active project leaves the merge with no entities, and the next read asks the
		/// device again.
		/// </summary>
		[Fact]
		public void UserDataRepository_FailedDeviceRequest_GivesNoEntitiesAndIsAskedAgain()
		{
			var requests = 0;
			var failed = Fake<IConnectionCommandResult<IImportedProject>>.Create();
			var device = Fake<IStatefulDeviceConnection>.Create((name, args) =>
			{
				if (name != "GetActiveProject")
				{
					return null;
				}

				requests++;
				return Task.FromResult(failed);
			});
			using (var userData = new Device.UserDataRepository("00000000-0000-0000-0000-000000000001", device, null, null, null, null, null, null, null))
			{
				Assert.Empty(userData.GetEntities<IServiceObject>().Result);
				Assert.Empty(userData.GetEntities<IServiceObject>().Result);
				Assert.Equal(2, requests);
			}
		}

		/// <summary>
		/// Copying a sub-component whose parent component is placed in no location gives no item
		/// for it.
		/// </summary>
		[Fact]
		public void GroupMembership_SubComponentWhoseParentIsNotPlaced_GivesNoParentItem()
		{
			var subComponent = Fake<ISubComponentModel>.Create();
			var parent = Fake<IComponentModel>.Create();
			var repository = Fake<IRepository>.Create((name, args) => name == "GetById" ? subComponent : name == "GetParent" ? parent : null);
			using (var container = Build(host => host.RegisterInstance(Fake<IRepositoryFactory>.Create((name, args) => name == "CreateRepository" ? repository : null)).As<IRepositoryFactory>()))
			{
				var copied = new[] { Fake<ISerializedServiceObject>.Create() };

				Assert.Empty(container.Resolve<Contracts.Buildings.IGroupMembershipItemFactory>().ReplaceSubComponentsByParentComponent(copied).ToList());
			}
		}

		private static string[] Checked(List<IServiceObject> checkedObjects, object objects)
		{
			checkedObjects.AddRange((IList<IServiceObject>)objects);
			return new[] { "broken" };
		}

		private static void RegisterDevice(ContainerBuilder host, int port, List<string> saved)
		{
			var connection = Fake<IDeviceConnectionInfo>.Create((name, args) => name == "get_ConfigurationOperationUrl" ? new Uri($"http://127.0.0.1:{port}/api/configuration/operations") : null);
			var repository = Fake<IRepository>.Create((name, args) => { saved.Add(name); return null; });
			host.RegisterInstance(Fake<IDeviceResolver>.Create((name, args) => name == "GetDeviceConnectionInfo" ? connection : null)).As<IDeviceResolver>();
			host.RegisterInstance(Fake<IStatefulConnectionPool>.Create()).As<IStatefulConnectionPool>();
			host.RegisterInstance(Fake<IRepositoryFactory>.Create((name, args) => name == "CreateRepository" ? repository : null)).As<IRepositoryFactory>();
			host.RegisterInstance(Fake<IApplicationSettings>.Create((name, args) => name == "get_IgnoreProxyForDeviceCommunication" ? true : null)).As<IApplicationSettings>();
		}

		/// <summary>
		/// Answers one request on this machine with the given status and body; the result is the
		/// request's method, path and body.
		/// </summary>
		private static Listener Listen(int port, HttpStatusCode status, string answer)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add($"http://127.0.0.1:{port}/");
			listener.Start();
			return new Listener(listener, listener.GetContextAsync().ContinueWith(task =>
			{
				var context = task.Result;
				var body = new StreamReader(context.Request.InputStream).ReadToEnd();
				context.Response.StatusCode = (int)status;
				var bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
				return $"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {body}";
			}));
		}

		private static int FreePort()
		{
			var socket = new TcpListener(IPAddress.Loopback, 0);
			socket.Start();
			var port = ((IPEndPoint)socket.LocalEndpoint).Port;
			socket.Stop();
			return port;
		}

		private sealed class Listener : IDisposable
		{
			private readonly HttpListener listener;
			private readonly Task<string> request;

			public Listener(HttpListener listener, Task<string> request)
			{
				this.listener = listener;
				this.request = request;
			}

			public string Result => this.request.Wait(10000) ? this.request.Result : "no request";

			public void Dispose() => this.listener.Close();
		}

		/// <summary>
		/// An interface whose calls are answered by a function of the member name and arguments;
		/// value-type results default when the function gives null.
		/// </summary>
		internal sealed class Fake<T> : RealProxy where T : class
		{
			private readonly Func<string, object[], object> answer;

			private Fake(Func<string, object[], object> answer) : base(typeof(T))
			{
				this.answer = answer;
			}

			public static T Create(Func<string, object[], object> answer = null)
			{
				return (T)new Fake<T>(answer ?? ((name, args) => null)).GetTransparentProxy();
			}

			public override IMessage Invoke(IMessage message)
			{
				var call = (IMethodCallMessage)message;
				var returnType = ((MethodInfo)call.MethodBase).ReturnType;
				var result = this.answer(call.MethodName, call.Args);
				if (result == null && returnType.IsValueType && returnType != typeof(void))
				{
					result = Activator.CreateInstance(returnType);
				}

				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}
	}
}
