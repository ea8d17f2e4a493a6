using Autofac;
using Autofac.Core;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// <see cref="IGenericFactory"/> over the Autofac container it is resolved from.
    /// </summary>
    public class GenericFactory : IGenericFactory
    {
        private readonly IComponentContext context;

        public GenericFactory(IComponentContext context)
        {
            this.context = context;
        }

        public T Create<T>(params Parameter[] parameters)
        {
            return context.Resolve<T>(parameters);
        }

        public bool IsRegistered<T>()
        {
            return context.IsRegistered<T>();
        }
    }
}
