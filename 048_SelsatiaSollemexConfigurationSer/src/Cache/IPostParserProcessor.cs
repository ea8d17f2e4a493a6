/*
 * Contract for a step applied to a service object, where CanExecute tests whether Execute applies
 * to it.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Cache
{
    public interface IPostParserProcessor
    {
        bool CanExecute(IServiceObject serviceObject);
        void Execute(IServiceObject serviceObject);
    }
}
