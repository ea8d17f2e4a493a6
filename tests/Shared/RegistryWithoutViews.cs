using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Core;
using Module = Autofac.Module;

namespace Sollemex.Tests.Shared
{
	internal static class RegistryWithoutViews
	{
		/// <summary>
		/// Runs the registry's Load as Autofac does, leaving out the registrations Mono can't make: those of the
		/// WPF views (their types need PresentationFramework). The settings tile's view model can't be made under
		/// Mono either (its property observers use WPF's weak event manager): the settings below it are run.
		/// </summary>
		internal static void RegisterModuleWithoutViews(ContainerBuilder builder, Module module, params string[] registrationMethods)
		{
			var inner = new ContainerBuilder();
			for (var attempt = 1; ; attempt++)
			{
				try
				{
					foreach (var name in registrationMethods.DefaultIfEmpty("Load"))
					{
						(name == "Load" ? typeof(Module) : module.GetType()).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module, new object[] { inner });
					}

					break;
				}
				catch (Exception e) when ((e.InnerException ?? e) is System.IO.FileNotFoundException && attempt < 5)
				{
					// Mono fails a compile of a method that names a view type once per such type; a later one goes through.
					inner = new ContainerBuilder();
				}
			}

			foreach (var deferred in (IEnumerable)typeof(ContainerBuilder).GetField("_configurationCallbacks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(inner))
			{
				var callback = (Action<IComponentRegistry>)deferred.GetType().GetProperty("Callback").GetValue(deferred);
				builder.RegisterCallback(registry => { try { callback(registry); } catch (TypeLoadException) { } });
			}
		}
	}
}
