using Autofac.Core;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// Creates registered services on demand, with optional constructor parameters.
    /// </summary>
    public interface IGenericFactory
    {
        T Create<T>(params Parameter[] parameters);

        bool IsRegistered<T>();
    }
}
