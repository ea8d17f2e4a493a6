/*
 * Holds the project to open at start-up in a settable property.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex
{
    public class StartUpValuesBuffer : IStartUpValuesBuffer
    {
        public IObvobexStartUpProject OpenProject { get; set; }
    }
}
