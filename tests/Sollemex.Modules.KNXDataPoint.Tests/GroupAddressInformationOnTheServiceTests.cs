using System;
using System.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;
using Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Tests
{
	/// <summary>
	/// The group address informations an ETS import makes, on a project of the configuration service that the host manager starts
	/// on this machine.
	/// </summary>
	public class GroupAddressInformationOnTheServiceTests
	{
		/// <summary>
		/// A group address the import's producer makes is stored under the project's KNX settings; the project opened again finds
		/// it in the group address dictionary with its name, description, type and size.
		/// </summary>
		[Fact]
		public void ImportedGroupAddressInformation_IsStoredUnderTheKnxSettingsAndReadBack()
		{
			Core.Ui.Tests.HostManagerOnThisMachine.Start("knxgroupaddresses");
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var container = Build(settings.Object, out var opened);
			var projectId = ProjectOnTheService.Create(container, settings.Object, "LogicEditorSettings");
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				// The KNX settings, as Core's required entities make them.
				container.Resolve<IModelCreator>().GetOrCreate<IKnxSystemSettingsModel>(repository, new IdObject("projects/$" + projectId, projectId), QualifiedName.ProjectParts, true);
				repository.SaveChanges(false);
			}

			IKnxSystemSettingsModel Knx(IContainer c) => c.Resolve<IObjectCacheFacade>().GetModelCollection($"projects/${projectId}/projectparts").OfType<IKnxSystemSettingsModel>().Single();
			opened.Setup(p => p.GetSystemSettings<IKnxSystemSettingsModel>()).Returns(() => Knx(container));
			// A repository with the created items, as the import's callers hand it: the typed collections it hands out are copies.
			using (var repository = container.Resolve<Func<IRepository, bool, IRepositoryWithNewItems>>()(container.Resolve<IRepositoryFactory>().CreateRepository(), false))
			{
				var producer = container.Resolve<Func<IRepository, IGroupAddressInformationProducer>>()(repository);
				repository.Create(producer.Create(new KnxProjGroupAddress("P-0001-0_GA-1", "Kitchen light", "Switch", 2305) { DatapointTypeRefId = "DPST-1-1", ObjectSize = "1 Bit" }));
				repository.SaveChanges("ChangeLogKnxGroupAddressImportMessage");
			}

			var reopened = Build(settings.Object, out var reopenedProject);
			reopenedProject.Setup(p => p.GetSystemSettings<IKnxSystemSettingsModel>()).Returns(() => Knx(reopened));
			var groupAddresses = reopened.Resolve<IGroupAddressInformationDictionary>();
			Assert.True(groupAddresses.ContainsKey(2305));
			Assert.Equal(new[] { "Kitchen light", "Switch", "DPST-1-1", "1 Bit" },
				new[] { groupAddresses[2305].EntityName, groupAddresses[2305].Description, groupAddresses[2305].DataPointTypeId, groupAddresses[2305].ObjectSize });
		}

		/// <summary>
		/// The client and Core as the program registers them, the KNX settings (KnxDevicesModuleRegistry) and the group address
		/// producer and dictionary as KnxDataPointModuleRegistry registers them, and the opened project.
		/// </summary>
		private static IContainer Build(ISettingsModel settings, out Mock<ICurrentProjectProvider> opened)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			KnxDevicesTests.RegisterKnxSettings(builder);
			builder.RegisterType<GroupAddressInformationProducer>().As<IGroupAddressInformationProducer>();
			builder.RegisterType<KnxGroupAddressInformationDictionary>().As<IGroupAddressInformationDictionary>();
			builder.Register(c => new System.Collections.Generic.Dictionary<ushort, IGroupAddressInformationModel>()).As<System.Collections.Generic.IDictionary<ushort, IGroupAddressInformationModel>>();
			builder.RegisterType<GroupAddressInformationModel>().As<IGroupAddressInformationModel>();
			builder.RegisterType<DAL.GroupAddressInformationModelParser>().As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.KnxGroupAddressInformation).For(em => em.Model, typeof(GroupAddressInformationModel)));
			opened = new Mock<ICurrentProjectProvider>();
			builder.RegisterInstance(opened.Object);
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}
