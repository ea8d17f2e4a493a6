using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Microsoft.Practices.ServiceLocation;
using Prism.Modularity;
using Prism.Regions;
using Xunit;

namespace Selsatia.Sollemex.Tests
{
	/// <summary>
	/// The start of the program (App -> Bootstrapper -> module catalog -> each module's Initialize) as far as Mono runs it.
	/// Bootstrapper.Run can't run here: BootstrapperBase.ConfigureContainerBuilder registers the main window as
	/// System.Windows.Window (PresentationFramework), so Mono can't compile it, and CreateShell makes the WPF Shell. The
	/// tests run the program's own catalog, its own LoadContextDependenTypes and the module registries whose Load names no
	/// WPF view, then create and initialize the catalog's modules through Prism's module initializer as the bootstrapper does.
	/// </summary>
	public class StartTests
	{
		/// <summary>The program's bootstrapper, opened for its catalog and its own registrations.</summary>
		internal class ProgramStart : Bootstrapper
		{
			public ProgramStart()
			{
				ModuleCatalog = CreateModuleCatalog();
				ConfigureModuleCatalog();
			}

			public IModuleCatalog Catalog => ModuleCatalog;

			public void RegisterContextDependentTypes(ContainerBuilder builder) => LoadContextDependenTypes(builder);
		}

		/// <summary>
		/// Makes the registrations as Autofac does, leaving out those Mono can't make (types that need PresentationFramework);
		/// Mono fails the compile of a method naming a WPF type once per such type, a later attempt goes through.
		/// Returns the error when the registrations can't be made at all.
		/// </summary>
		internal static Exception Replay(ContainerBuilder builder, Action<ContainerBuilder> registrations)
		{
			var inner = new ContainerBuilder();
			for (var attempt = 1; ; attempt++)
			{
				try
				{
					registrations(inner);
					break;
				}
				catch (Exception) when (attempt < 30)
				{
					inner = new ContainerBuilder();
				}
				catch (Exception e)
				{
					return e.InnerException ?? e;
				}
			}

			foreach (var deferred in (IEnumerable)typeof(ContainerBuilder).GetField("_configurationCallbacks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(inner))
			{
				var callback = (Action<IComponentRegistry>)deferred.GetType().GetProperty("Callback").GetValue(deferred);
				builder.RegisterCallback(registry => { try { callback(registry); } catch (TypeLoadException) { } });
			}

			return null;
		}

		internal static bool IsWpfMissing(Exception e) => e is TypeLoadException || e is System.IO.FileNotFoundException || e is BadImageFormatException
			? e.Message.Contains("PresentationFramework") || e.Message.Contains("PresentationCore")
			: e.InnerException != null && IsWpfMissing(e.InnerException);

		/// <summary>The registry of each catalog module's assembly, and the UPnP discovery that comes in as an Autofac module.</summary>
		private static IEnumerable<Type> Registries(ProgramStart start)
		{
			return start.Catalog.Modules.Select(m => Type.GetType(m.ModuleType, true).Assembly)
				.Concat(new[] { typeof(Modules.UpnpDiscovery.UpnpDiscoveryModuleRegistry).Assembly })
				.Distinct()
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
				.Where(t => t.Name.EndsWith("Registry") && IsAutofacModule(t));
		}

		private static bool IsAutofacModule(Type t)
		{
			try { return typeof(Autofac.Module).IsAssignableFrom(t) && !t.IsAbstract; } catch (TypeLoadException) { return false; }
		}

		/// <summary>
		/// The program's registrations that Mono can make: Prism's services as the Autofac bootstrapper registers them, the
		/// module registries that load, then the bootstrapper's own types (registered last, as in ConfigureContainerBuilder).
		/// </summary>
		internal static ContainerBuilder ProgramRegistrations(ProgramStart start, ICollection<Assembly> loadedRegistries)
		{
			var builder = new ContainerBuilder();
			builder.RegisterInstance(start.Catalog).As<IModuleCatalog>();
			builder.RegisterInstance(new Prism.Logging.TextLogger(System.IO.TextWriter.Null)).As<Prism.Logging.ILoggerFacade>();
			builder.RegisterSource(new Autofac.Features.ResolveAnything.AnyConcreteTypeNotAlreadyRegisteredSource());
			builder.RegisterType<Prism.Autofac.AutofacServiceLocatorAdapter>().As<IServiceLocator>().SingleInstance();
			builder.RegisterType<ModuleInitializer>().As<IModuleInitializer>().SingleInstance();
			builder.RegisterType<RegionViewRegistry>().As<IRegionViewRegistry>().SingleInstance();
			builder.RegisterType<RegionManager>().As<IRegionManager>().UsingConstructor(typeof(IRegionViewRegistry)).SingleInstance();
			builder.RegisterType<Prism.Events.EventAggregator>().As<Prism.Events.IEventAggregator>().SingleInstance();
			foreach (var registry in Registries(start))
			{
				var error = Replay(builder, b => typeof(Autofac.Module).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Activator.CreateInstance(registry), new object[] { b }));
				Assert.True(error == null || IsWpfMissing(error), $"{registry.Name}: {error}");
				if (error == null)
				{
					loadedRegistries.Add(registry.Assembly);
				}
			}

			Assert.Null(Replay(builder, start.RegisterContextDependentTypes));
			return builder;
		}

		[Fact]
		public void CatalogHoldsEveryModuleAndOrdersThemByTheirDependencies()
		{
			var catalog = new ProgramStart().Catalog;
			catalog.Initialize();
			var names = catalog.Modules.Select(m => m.ModuleName).ToList();

			Assert.Equal(new[] { "ConfigurationServiceClientModule", "CoreModule", "CoreProjectModule", "CoreLicensingModule", "CoreEndUserDocModule", "CoreUiModule",
				"LogicEditorModule", "AlarmSystemModule", "SelsatiaDeviceModule", "DoorCommunicationModule", "GdsFunctionalChannelsModule", "KnxDataPointModule",
				"KnxDevicesModule", "SecureDeviceAccessModule", "VisualizationModule", "CommissioningModule", "SyriTroModule" }.OrderBy(n => n), names.OrderBy(n => n));
			Assert.All(catalog.Modules, m => Assert.True(typeof(Prism.Modularity.IModule).IsAssignableFrom(Type.GetType(m.ModuleType, true)), m.ModuleName));
			Assert.True(names.IndexOf("KnxDataPointModule") < names.IndexOf("KnxDevicesModule"));
			Assert.All(new[] { "ConfigurationServiceClientModule", "LogicEditorModule", "SelsatiaDeviceModule" }, n => Assert.True(names.IndexOf("KnxDevicesModule") < names.IndexOf(n), n));
		}

		[Fact]
		public void ModulesWhoseRegistryLoadsAreCreatedAndInitializedAndTheStartsServicesAreRegistered()
		{
			var start = new ProgramStart();
			var loaded = new List<Assembly>();
			// Core's startable services need services of the registries that name WPF views: they are not started.
			var container = ProgramRegistrations(start, loaded).Build(ContainerBuildOptions.IgnoreStartableComponents);
			ServiceLocator.SetLocatorProvider(() => container.Resolve<IServiceLocator>());

			// What Bootstrapper.HandleStartUp resolves once the shell shows (the device package collections come from the
			// registries that name WPF views).
			Assert.True(container.IsRegistered<Core.Contracts.ICurrentProjectObserver>());
			Assert.True(container.IsRegistered<Core.Contracts.Validation.IProjectValidationTriggerService>());
			Assert.True(container.IsRegistered<IStartUpArgsHandler>());
			// What the building view's locations take to move a dropped building part (LocationViewModel).
			Assert.NotNull(container.Resolve<Core.Interfaces.Model.IMoveRequestExecuter>());

			var initialized = new List<string>();
			foreach (var module in start.Catalog.Modules.Where(m => loaded.Contains(Type.GetType(m.ModuleType).Assembly)))
			{
				try
				{
					container.Resolve<IModuleInitializer>().Initialize(module);
					initialized.Add(module.ModuleName);
				}
				catch (ModularityException e) when (IsWpfMissing(e))
				{
					// Its Initialize registers WPF views with their regions.
				}
			}

			Assert.Contains("CoreModule", initialized);
			Assert.Contains("ConfigurationServiceClientModule", initialized);
			Assert.Contains("CoreProjectModule", initialized);
		}
	}
}
