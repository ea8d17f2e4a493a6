// Stand-in for Microsoft.Practices.ServiceLocation (the Common Service Locator 1.3, not served by a registry).
// Written from the Sollemex callers: ServiceLocator.Current answers from the provider the bootstrapper sets,
// which resolves from the program's container.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.ServiceLocation
{
	/// <summary>Resolves services by type and optional key.</summary>
	public interface IServiceLocator : IServiceProvider
	{
		object GetInstance(Type serviceType);

		object GetInstance(Type serviceType, string key);

		IEnumerable<object> GetAllInstances(Type serviceType);

		TService GetInstance<TService>();

		TService GetInstance<TService>(string key);

		IEnumerable<TService> GetAllInstances<TService>();
	}

	/// <summary>Gives the current locator.</summary>
	public delegate IServiceLocator ServiceLocatorProvider();

	/// <summary>The ambient locator of the program.</summary>
	public static class ServiceLocator
	{
		private static ServiceLocatorProvider currentProvider;

		public static IServiceLocator Current
		{
			get
			{
				if (!IsLocationProviderSet) throw new InvalidOperationException("ServiceLocationProvider must be set.");
				return currentProvider();
			}
		}

		public static bool IsLocationProviderSet => currentProvider != null;

		public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
		{
			currentProvider = newProvider;
		}
	}

	/// <summary>Raised when a service cannot be resolved.</summary>
	public class ActivationException : Exception
	{
		public ActivationException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>Base of locators: wraps the two resolving methods with the generic and error-reporting forms.</summary>
	public abstract class ServiceLocatorImplBase : IServiceLocator
	{
		public virtual object GetService(Type serviceType) => GetInstance(serviceType, null);

		public virtual object GetInstance(Type serviceType) => GetInstance(serviceType, null);

		public virtual object GetInstance(Type serviceType, string key)
		{
			try
			{
				return DoGetInstance(serviceType, key);
			}
			catch (Exception ex)
			{
				throw new ActivationException($"Activation error occurred while trying to get instance of type {serviceType.Name}, key \"{key}\"", ex);
			}
		}

		public virtual IEnumerable<object> GetAllInstances(Type serviceType)
		{
			try
			{
				return DoGetAllInstances(serviceType);
			}
			catch (Exception ex)
			{
				throw new ActivationException($"Activation error occurred while trying to get all instances of type {serviceType.Name}", ex);
			}
		}

		public virtual TService GetInstance<TService>() => (TService)GetInstance(typeof(TService), null);

		public virtual TService GetInstance<TService>(string key) => (TService)GetInstance(typeof(TService), key);

		public virtual IEnumerable<TService> GetAllInstances<TService>() => GetAllInstances(typeof(TService)).Cast<TService>();

		protected abstract object DoGetInstance(Type serviceType, string key);

		protected abstract IEnumerable<object> DoGetAllInstances(Type serviceType);
	}
}
