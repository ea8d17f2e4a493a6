namespace Selsatia.Sollemex.Core
{
    using System;
    using Autofac;
    using Contracts.DataPoints;

    /// <summary>
    /// Thin wrapper over the Autofac component context. Resolving an unregistered type throws an
    /// Autofac exception.
    /// </summary>
    public class InternalModelIoCRepository : IInternalModelIoCRepository
    {
        private readonly IComponentContext context;

        public InternalModelIoCRepository(IComponentContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Resolve instance by the given type
        /// </summary>
        /// <param name="type">Type of object to resolve</param>
        /// <returns>Generic object</returns>
        public object Resolve(Type type)
        {
            return context.Resolve(type);
        }

        /// <summary>
        /// Resolve instance by the given generic type
        /// </summary>
        /// <typeparam name="T"> Generic type to resolve</typeparam>
        /// <returns>Resolve instance of the given generic type</returns>
        public T Resolve<T>(params TypedParameter[] parameters)
        {
            return context.Resolve<T>(parameters);
        }

        /// <summary>
        /// Resolves without parameters and returns the result as object rather than as T.
        /// </summary>
        public object Resolve<T>()
        {
            return context.Resolve<T>();
        }
    }
}
