/*
 * Holds the project to open at startup in one settable property.
 */
namespace Selsatia.Sollemex
{
    using Core.Contracts;

    public class StartUpValuesBuffer : IStartUpValuesBuffer
    {
        public IObvobexStartUpProject OpenProject { get; set; }
    }
}
