/*
 * A small service locator for one data-merge run. Services are registered under the exact generic
 * type they were passed as, resolved by that same type, and disposed together at the end.
 * Qualifiers such as AddAssociationQualifier resolve their dependencies from it through
 * IRuntimeScope. Registration must therefore happen before those qualifiers are constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal class DataMergerScope : IExecutionScope, IDisposable, IRuntimeScope
    {
        /// <summary>
        /// Keyed by the static type argument T, not by the object's runtime type: a service
        /// registered as a concrete class is not found when resolved by its interface.
        /// </summary>
        private readonly IDictionary<Type, object> registrations = new Dictionary<Type, object>();

        public T Resolve<T>() where T : class
        {
            if (registrations.ContainsKey(typeof(T)))
            {
                return (T)registrations[typeof(T)];
            }

            // The message lists every registered type, one per line, to show what was available.
            throw new DataMergerScopeException($"The requested type '{typeof(T)}' was not found in the registration {string.Join(Environment.NewLine, registrations.Keys)}");
        }

        public IExecutionScope Register<T>(T service)
        {
            // Dictionary.Add throws ArgumentException when T is already registered; Replace is the
            // way to swap a service.
            this.registrations.Add(typeof(T), service);
            return this;
        }

        public IExecutionScope Replace<T>(T service)
        {
            this.registrations.Remove(typeof(T));
            return Register(service);
        }

        public void Dispose()
        {
            // The repository is the caller's: it is not disposed here, so its pending changes stay.
            this.registrations
                .Where(registration => registration.Key != typeof(IRepository))
                .Select(registration => registration.Value)
                .OfType<IDisposable>()
                .ForEach((disposable) => disposable.Dispose());
            // After clearing, every Resolve call throws, including one for the repository that was
            // kept undisposed.
            this.registrations.Clear();
        }

        internal class DataMergerScopeException : Exception
        {
            public DataMergerScopeException()
            {
            }

            public DataMergerScopeException(string message) : base(message)
            {
            }

            public DataMergerScopeException(string message, Exception innerException) : base(message, innerException)
            {
            }

            protected DataMergerScopeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {

            }
        }
    }
}
