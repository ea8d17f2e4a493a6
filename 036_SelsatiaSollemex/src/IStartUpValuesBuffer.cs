/*
 * Declares a settable slot holding the project to open at start-up.
 */
namespace Selsatia.Sollemex
{
    using Selsatia.Sollemex.Core.Contracts;

    public interface IStartUpValuesBuffer
    {
        IObvobexStartUpProject OpenProject { get; set; }
    }
}
