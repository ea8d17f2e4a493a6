using System;

namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningBackupHandling
{
    /// <summary>
    /// Used to create a life time scope for device backup
    /// </summary>
    /// <remarks>Scopes can use implementations that were registered, if the target implements <see cref="IDisposable"/> it will be disposed after the life time ends</remarks>
    internal interface ICommissioningContext : IDisposable
    {
        /// <summary>
        /// Resolves the instance for the given type from the current scope
        /// </summary>
        /// <remarks>
        /// <para>If the type is not registered it will be created using the register type dependencies</para>
        /// <para>Every <see cref="Resolve{T}"/> will create a new instance of object, so it must be stored if it is supposed to be reused</para>
        /// </remarks>
        /// <typeparam name="T">The type to get the instance from</typeparam>
        /// <returns>Returns an instance of the implementation</returns>
        T Resolve<T>();

        /// <summary>
        /// Registers the current instance of type
        /// </summary>
        /// <remarks>The type must not be registered yet, and will be reetrieved on <see cref="Resolve{T}"/></remarks>
        /// <typeparam name="T">The type to register</typeparam>
        /// <param name="instance">The instance to resolve.</param>
        void RegisterType<T>(T instance);
    }
}
