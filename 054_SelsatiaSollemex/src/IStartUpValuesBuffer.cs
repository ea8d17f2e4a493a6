/*
 * Carries the project to open at startup through a settable property.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex
{
    public interface IStartUpValuesBuffer
    {
        IObvobexStartUpProject OpenProject { get; set; }
    }
}
