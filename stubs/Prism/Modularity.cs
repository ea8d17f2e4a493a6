// Stand-in for Prism's module catalog and logging (Prism 6/7 "Prism.Modularity", "Prism.Logging"; compiled with
// OLD_PRISM as the old "Microsoft.Practices.Prism.Modularity", "...Logging"). Written from the Sollemex callers:
// the catalog holds the modules the bootstrapper adds, the manager creates each one in dependency order and
// calls its Initialize.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

#if OLD_PRISM
namespace Microsoft.Practices.Prism.Logging
#else
namespace Prism.Logging
#endif
{
	public enum Category
	{
		Debug,
		Exception,
		Info,
		Warn
	}

	public enum Priority
	{
		None,
		High,
		Medium,
		Low
	}

	/// <summary>The log the framework writes to.</summary>
	public interface ILoggerFacade
	{
		void Log(string message, Category category, Priority priority);
	}

	/// <summary>Writes each entry as a line to a text writer (the console when none is given).</summary>
	public class TextLogger : ILoggerFacade
	{
		private readonly TextWriter writer;

		public TextLogger() : this(Console.Out)
		{
		}

		public TextLogger(TextWriter writer)
		{
			this.writer = writer ?? throw new ArgumentNullException(nameof(writer));
		}

		public void Log(string message, Category category, Priority priority)
		{
			writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{1}: {2}. Priority: {3}. Timestamp:{0:u}.", DateTime.Now, category.ToString().ToUpper(CultureInfo.InvariantCulture), message, priority));
		}
	}
}

#if OLD_PRISM
namespace Microsoft.Practices.Prism.Modularity
#else
namespace Prism.Modularity
#endif
{
	using Logging;

	/// <summary>A module of the program; Initialize registers its views and services.</summary>
	public interface IModule
	{
		void Initialize();
	}

	public enum InitializationMode
	{
		WhenAvailable,
		OnDemand
	}

	public enum ModuleState
	{
		NotStarted,
		Initializing,
		Initialized
	}

	/// <summary>Describes one module: its name, its type's assembly-qualified name and the modules it needs first.</summary>
	public class ModuleInfo
	{
		public ModuleInfo()
		{
		}

		public ModuleInfo(string name, string type, params string[] dependsOn)
		{
			ModuleName = name ?? throw new ArgumentNullException(nameof(name));
			ModuleType = type ?? throw new ArgumentNullException(nameof(type));
			if (dependsOn != null) DependsOn.AddRange(dependsOn);
		}

		public string ModuleName { get; set; }

		public string ModuleType { get; set; }

		public List<string> DependsOn { get; } = new List<string>();

		public InitializationMode InitializationMode { get; set; }

		public ModuleState State { get; set; }
	}

	public class ModularityException : Exception
	{
		public ModularityException(string moduleName, string message, Exception innerException = null) : base(message, innerException)
		{
			ModuleName = moduleName;
		}

		public string ModuleName { get; }
	}

	public interface IModuleCatalog
	{
		IEnumerable<ModuleInfo> Modules { get; }

		void AddModule(ModuleInfo moduleInfo);

		void Initialize();

		IEnumerable<ModuleInfo> GetDependentModules(ModuleInfo moduleInfo);

		IEnumerable<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modules);
	}

	/// <summary>Holds the modules and orders them so each comes after the modules it depends on.</summary>
	public class ModuleCatalog : IModuleCatalog
	{
		private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

		public IEnumerable<ModuleInfo> Modules => modules;

		public virtual void AddModule(ModuleInfo moduleInfo)
		{
			if (moduleInfo == null) throw new ArgumentNullException(nameof(moduleInfo));
			modules.Add(moduleInfo);
		}

		/// <summary>Checks names are unique and every dependency is known and not circular.</summary>
		public virtual void Initialize()
		{
			var duplicate = modules.GroupBy(m => m.ModuleName).FirstOrDefault(g => g.Count() > 1);
			if (duplicate != null) throw new ModularityException(duplicate.Key, $"A module with the name {duplicate.Key} has been added more than once.");
			Sort(modules);
		}

		public virtual IEnumerable<ModuleInfo> GetDependentModules(ModuleInfo moduleInfo)
		{
			return moduleInfo.DependsOn.Select(name => Find(name, moduleInfo)).ToList();
		}

		public virtual IEnumerable<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modulesToComplete)
		{
			var result = new List<ModuleInfo>();
			var pending = new Stack<ModuleInfo>(modulesToComplete);
			while (pending.Count > 0)
			{
				var module = pending.Pop();
				if (result.Contains(module)) continue;
				result.Add(module);
				foreach (var dependency in GetDependentModules(module)) pending.Push(dependency);
			}
			return Sort(result);
		}

		private ModuleInfo Find(string name, ModuleInfo dependent)
		{
			return modules.FirstOrDefault(m => m.ModuleName == name)
				?? throw new ModularityException(dependent.ModuleName, $"Module {dependent.ModuleName} depends on module {name}, which is not in the catalog.");
		}

		/// <summary>Orders the modules so that dependencies come first, keeping the added order otherwise.</summary>
		private List<ModuleInfo> Sort(List<ModuleInfo> list)
		{
			var sorted = new List<ModuleInfo>();
			var visiting = new HashSet<ModuleInfo>();
			void Visit(ModuleInfo module)
			{
				if (sorted.Contains(module)) return;
				if (!visiting.Add(module)) throw new ModularityException(module.ModuleName, $"Module {module.ModuleName} is part of a circular dependency.");
				foreach (var dependency in GetDependentModules(module)) Visit(dependency);
				visiting.Remove(module);
				sorted.Add(module);
			}
			foreach (var module in list.ToList()) Visit(module);
			list.Clear();
			list.AddRange(sorted);
			return list;
		}
	}

	public interface IModuleInitializer
	{
		void Initialize(ModuleInfo moduleInfo);
	}

	/// <summary>Creates a module through the service locator and calls its Initialize.</summary>
	public class ModuleInitializer : IModuleInitializer
	{
		private readonly IServiceLocator serviceLocator;
		private readonly ILoggerFacade logger;

		public ModuleInitializer(IServiceLocator serviceLocator, ILoggerFacade logger)
		{
			this.serviceLocator = serviceLocator ?? throw new ArgumentNullException(nameof(serviceLocator));
			this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
		}

		public void Initialize(ModuleInfo moduleInfo)
		{
			try
			{
				var type = Type.GetType(moduleInfo.ModuleType, true);
				var module = (IModule)serviceLocator.GetInstance(type);
				module.Initialize();
			}
			catch (Exception ex)
			{
				logger.Log($"An exception occurred while initializing module '{moduleInfo.ModuleName}': {ex}", Category.Exception, Priority.High);
				throw new ModularityException(moduleInfo.ModuleName, $"An exception occurred while initializing module '{moduleInfo.ModuleName}'.", ex);
			}
		}
	}

	public interface IModuleManager
	{
		void Run();

		void LoadModule(string moduleName);
	}

	/// <summary>Initializes the catalog's modules: those available at start, and others when asked by name.</summary>
	public class ModuleManager : IModuleManager
	{
		private readonly IModuleInitializer moduleInitializer;
		private readonly IModuleCatalog moduleCatalog;

		public ModuleManager(IModuleInitializer moduleInitializer, IModuleCatalog moduleCatalog, ILoggerFacade loggerFacade)
		{
			this.moduleInitializer = moduleInitializer ?? throw new ArgumentNullException(nameof(moduleInitializer));
			this.moduleCatalog = moduleCatalog ?? throw new ArgumentNullException(nameof(moduleCatalog));
		}

		public void Run()
		{
			moduleCatalog.Initialize();
			LoadModules(moduleCatalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable));
		}

		public void LoadModule(string moduleName)
		{
			var module = moduleCatalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName)
				?? throw new ModularityException(moduleName, $"Module {moduleName} was not found in the catalog.");
			LoadModules(new[] { module });
		}

		private void LoadModules(IEnumerable<ModuleInfo> modules)
		{
			foreach (var module in moduleCatalog.CompleteListWithDependencies(modules.ToList()))
			{
				if (module.State != ModuleState.NotStarted) continue;
				module.State = ModuleState.Initializing;
				moduleInitializer.Initialize(module);
				module.State = ModuleState.Initialized;
			}
		}
	}
}
