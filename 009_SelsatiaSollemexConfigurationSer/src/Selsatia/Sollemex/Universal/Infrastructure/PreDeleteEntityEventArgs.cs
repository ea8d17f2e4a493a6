/*
 * Event payload holding one service object, set once in the constructor and read-only afterwards;
 * the reference is stored as given, null included.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class PreDeleteEntityEventArgs : SelsatiaEventArgs
    {
        public PreDeleteEntityEventArgs(IServiceObject serviceObject)
        {
            ServiceObject = serviceObject;
        }

        public IServiceObject ServiceObject { get; private set; }
    }
}
