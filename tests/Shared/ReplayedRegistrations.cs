using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.AlarmSystem;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.Tests.Shared
{
	/// <summary>
	/// Registrations of registries whose Load names WPF views in the same method (Mono can't compile it), replayed as they make them.
	/// </summary>
	internal static class ReplayedRegistrations
	{
		/// <summary>
		/// AlarmSystemModuleRegistry's settings, system settings, alarm and security area models with their parsers and its
		/// required entities, and the KNX project part (KnxDevicesModuleRegistry) that Core's required entities make.
		/// </summary>
		internal static void AlarmSystemAndKnxProjectPart(ContainerBuilder builder)
		{
			builder.RegisterType<AlarmApplicationSettingsModelFactory>().As<IApplicationSettingsModelFactory<IAlarmApplicationSettingsModel>>();
			builder.RegisterType<ApplicationSettingsEntityParser<IAlarmApplicationSettingsModel>>().WithParameter("settingsId", "AlarmSystemSettings").As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectSetting)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(AlarmProjectSettingModel)));
			builder.RegisterType<AlarmProjectPartModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectPart))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(AlarmProjectPartModel)));
			builder.RegisterType<AlarmProjectPartModel>().As<IAlarmSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			builder.RegisterType<AlarmModel>().As<Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.IAlarmModel>().As<IServiceObject>();
			builder.RegisterType<AlarmRequiredEntities>().As<IModuleRequiredEntities>();
			builder.RegisterType<AlarmModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Alarm)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(AlarmModel)));
			builder.RegisterType<SecurityAreaModel>().As<ISecurityAreaModel>().As<IServiceObject>();
			builder.RegisterType<SecurityAreaModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Zone))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(SecurityAreaModel)));
			builder.RegisterType<KnxProjectPartModel>().As<IKnxSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			builder.RegisterType<KnxProjectPartModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectPart))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(KnxProjectPartModel)));
		}
	}
}
