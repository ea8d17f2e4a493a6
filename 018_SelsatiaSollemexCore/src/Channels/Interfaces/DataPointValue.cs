/*
 * Pairs a string value with a string identifier.
 */
namespace Selsatia.Sollemex.Core.Channels.Interfaces
{
    public class DataPointValue
    {
        public string Id { get; set; }

        public string Value { get; set; }
    }
}
