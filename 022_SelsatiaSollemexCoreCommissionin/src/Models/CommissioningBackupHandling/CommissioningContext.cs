/*
 * Caches services per type for one commissioning run. Each type is resolved from the Autofac
 * container on first request and reused after that. RegisterType can seed an instance before any
 * Resolve, and Resolve then returns it. The container is reached only on the first uncached
 * Resolve, and Dispose empties the cache.
 */
using Autofac;
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningBackupHandling
{
    internal class CommissioningContext : ICommissioningContext
    {
        private readonly Lazy<IComponentContext> registration;
        private readonly IDictionary<Type, object> services;

        public CommissioningContext(Lazy<IComponentContext> registration, Dictionary<Type, object> buffer)
        {
            this.registration = registration;
            this.services = buffer;
        }

        public void Dispose()
        {
            this.services.Clear();
        }

        public T Resolve<T>()
        {
            if (!this.services.ContainsKey(typeof(T)))
            {
                var service = this.registration.Value.Resolve<T>();
                // The cache key is the exact requested type, so resolving an interface and its
                // concrete class caches two entries.
                this.services.Add(typeof(T), service);
            }

            return (T) this.services[typeof(T)];
        }

        public void RegisterType<T>(T instance)
        {
            if (!this.services.ContainsKey(typeof(T)))
            {
                // The first instance stored for a type wins; later registrations, or a Resolve
                // made earlier, keep the older entry.
                this.services.Add(typeof(T), instance);
            }
        }
    }
}
