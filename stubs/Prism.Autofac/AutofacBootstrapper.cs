// Stand-in for Prism.Autofac (compiled with OLD_PRISM as Prism.AutofacExtension for old Prism): the bootstrapper
// the Sollemex shell derives from, and the service locator over the Autofac container. Written from the shell's
// overrides: it builds the module catalog, the container with Prism's services, the shell, then the modules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autofac;
using Autofac.Features.ResolveAnything;
using Microsoft.Practices.ServiceLocation;
#if OLD_PRISM
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
#else
using Prism.Events;
using Prism.Logging;
using Prism.Modularity;
using Prism.Regions;
#endif

#if OLD_PRISM
namespace Prism.AutofacExtension
#else
namespace Prism.Autofac
#endif
{
	/// <summary>Answers the service locator from the Autofac container.</summary>
	public class AutofacServiceLocatorAdapter : ServiceLocatorImplBase
	{
		private readonly IComponentContext container;

		public AutofacServiceLocatorAdapter(IComponentContext container)
		{
			this.container = container ?? throw new ArgumentNullException(nameof(container));
		}

		protected override object DoGetInstance(Type serviceType, string key)
		{
			return key != null ? container.ResolveNamed(key, serviceType) : container.Resolve(serviceType);
		}

		protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
		{
			var all = (System.Collections.IEnumerable)container.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType));
			return all.Cast<object>().ToList();
		}
	}

	/// <summary>Runs the start of the program on an Autofac container.</summary>
	public abstract class AutofacBootstrapper : Bootstrapper
	{
		private bool useDefaultConfiguration = true;

		public IContainer Container { get; protected set; }

#if OLD_PRISM
		protected ContainerBuilder ContainerBuilder { get; private set; }
#endif

		/// <summary>Logger, module catalog, container, service locator, region adapters, shell, modules, in that order.</summary>
		public override void Run(bool runWithDefaultConfiguration)
		{
			useDefaultConfiguration = runWithDefaultConfiguration;
			Logger = CreateLogger() ?? throw new InvalidOperationException("The ILoggerFacade is required and cannot be null.");
			Logger.Log("Bootstrapper sequence started.", Category.Debug, Priority.Low);
			ModuleCatalog = CreateModuleCatalog() ?? throw new InvalidOperationException("The IModuleCatalog is required and cannot be null in order to initialize the modules.");
			ConfigureModuleCatalog();
			var builder = CreateContainerBuilder();
#if OLD_PRISM
			ContainerBuilder = builder;
			ConfigureContainer(builder);
			Container = CreateContainer() ?? throw new InvalidOperationException("The IContainer is required and cannot be null.");
#else
			ConfigureContainerBuilder(builder);
			Container = CreateContainer(builder) ?? throw new InvalidOperationException("The IContainer is required and cannot be null.");
#endif
			ConfigureServiceLocator();
			ConfigureRegionAdapterMappings();
			ConfigureDefaultRegionBehaviors();
			Shell = CreateShell();
			if (Shell != null)
			{
				RegionManager.SetRegionManager(Shell, Container.Resolve<IRegionManager>());
				RegionManager.UpdateRegions();
				InitializeShell();
			}
			if (Container.IsRegistered<IModuleManager>())
			{
				InitializeModules();
			}
			Logger.Log("Bootstrapper sequence completed.", Category.Debug, Priority.Low);
		}

		protected virtual ContainerBuilder CreateContainerBuilder() => new ContainerBuilder();

		/// <summary>Registers the logger, the module catalog and, by default, Prism's services and Autofac's source of any
		/// concrete class not registered (views, view models and decorators the program resolves by their class).</summary>
#if OLD_PRISM
		protected virtual void ConfigureContainer(ContainerBuilder builder)
#else
		protected virtual void ConfigureContainerBuilder(ContainerBuilder builder)
#endif
		{
			builder.RegisterInstance(Logger).As<ILoggerFacade>();
			builder.RegisterInstance(ModuleCatalog).As<IModuleCatalog>();
			if (!useDefaultConfiguration) return;
			builder.RegisterSource(new AnyConcreteTypeNotAlreadyRegisteredSource());
			builder.RegisterType<AutofacServiceLocatorAdapter>().As<IServiceLocator>().SingleInstance();
			builder.RegisterType<ModuleInitializer>().As<IModuleInitializer>().SingleInstance();
			builder.RegisterType<ModuleManager>().As<IModuleManager>().SingleInstance();
			builder.RegisterType<RegionAdapterMappings>().SingleInstance();
			builder.RegisterType<RegionViewRegistry>().As<IRegionViewRegistry>().SingleInstance();
			builder.RegisterType<RegionManager>().As<IRegionManager>().UsingConstructor(typeof(IRegionViewRegistry)).SingleInstance();
			builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
			builder.RegisterType<RegionBehaviorFactory>().As<IRegionBehaviorFactory>().SingleInstance();
			builder.RegisterType<RegionNavigationContentLoader>().As<IRegionNavigationContentLoader>().SingleInstance();
			builder.RegisterType<RegionNavigationService>().As<IRegionNavigationService>();
			builder.RegisterType<SelectorRegionAdapter>().SingleInstance();
			builder.RegisterType<ItemsControlRegionAdapter>().SingleInstance();
			builder.RegisterType<ContentControlRegionAdapter>().SingleInstance();
		}

#if OLD_PRISM
		protected virtual IContainer CreateContainer() => ContainerBuilder.Build();
#else
		protected virtual IContainer CreateContainer(ContainerBuilder containerBuilder) => containerBuilder.Build();
#endif

		protected override void ConfigureServiceLocator()
		{
			var locator = Container.Resolve<IServiceLocator>();
			ServiceLocator.SetLocatorProvider(() => locator);
		}
	}
}
