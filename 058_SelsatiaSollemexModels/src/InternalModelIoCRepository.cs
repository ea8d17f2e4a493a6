namespace Selsatia.Sollemex.Models
{
	using System;

	using Autofac;

    using IInternalModelIoCRepository = Selsatia.Sollemex.Core.Interfaces.Model.IInternalModelIoCRepository;

    /// <summary>
    /// Repository to resolve internal model objects directly with IoC container.
    /// </summary>
    public class InternalModelIoCRepository : IInternalModelIoCRepository
	{
        /// <summary>
        /// The autofac component context used for resolution.
        /// </summary>
        private readonly IComponentContext context;

        /// <summary>
        /// Resolves internal model objects directly with IoC container from autofac
        /// </summary>
        /// <param name="context">The context.</param>
        public InternalModelIoCRepository(IComponentContext context)
		{
            this.context = context;
		}

        /// <inheritdoc />
        public object Resolve(Type type)
		{
			// Resolution failures from Autofac reach the caller unchanged.
			return this.context.Resolve(type);
		}

        /// <inheritdoc />
        public T Resolve<T>(params TypedParameter[] parameters)
		{
			return this.context.Resolve<T>(parameters);
		}

        /// <inheritdoc/>
	    public object Resolve<T>()
	    {
	        return this.context.Resolve<T>();
	    }
	}
}
