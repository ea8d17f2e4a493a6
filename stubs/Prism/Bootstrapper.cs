// Stand-in for Prism's bootstrapper base (Prism 6/7 "Prism.Bootstrapper"; compiled with OLD_PRISM as the old
// "Microsoft.Practices.Prism.Bootstrapper"). Written from the Sollemex shell's overrides; a container-specific
// bootstrapper (the Autofac one) runs the sequence.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Practices.ServiceLocation;

#if OLD_PRISM
namespace Microsoft.Practices.Prism
#else
namespace Prism
#endif
{
	using Logging;
	using Modularity;
	using Regions;

	public abstract class Bootstrapper
	{
		protected ILoggerFacade Logger { get; set; }

		protected IModuleCatalog ModuleCatalog { get; set; }

		protected DependencyObject Shell { get; set; }

		public void Run() => Run(true);

		public abstract void Run(bool runWithDefaultConfiguration);

		protected virtual ILoggerFacade CreateLogger() => new TextLogger();

		protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

		protected virtual void ConfigureModuleCatalog()
		{
		}

		protected abstract void ConfigureServiceLocator();

		/// <summary>Maps the standard controls to their region adapters; overrides add the program's own.</summary>
		protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
		{
			var mappings = ServiceLocator.Current.GetInstance<RegionAdapterMappings>();
			if (mappings != null)
			{
				mappings.RegisterMapping(typeof(Selector), ServiceLocator.Current.GetInstance<SelectorRegionAdapter>());
				mappings.RegisterMapping(typeof(ItemsControl), ServiceLocator.Current.GetInstance<ItemsControlRegionAdapter>());
				mappings.RegisterMapping(typeof(ContentControl), ServiceLocator.Current.GetInstance<ContentControlRegionAdapter>());
			}
			return mappings;
		}

		protected virtual IRegionBehaviorFactory ConfigureDefaultRegionBehaviors() => ServiceLocator.Current.GetInstance<IRegionBehaviorFactory>();

		protected abstract DependencyObject CreateShell();

		protected virtual void InitializeShell()
		{
		}

		/// <summary>Creates and initializes the catalog's modules, in dependency order.</summary>
		protected virtual void InitializeModules()
		{
			ServiceLocator.Current.GetInstance<IModuleManager>().Run();
		}
	}
}
