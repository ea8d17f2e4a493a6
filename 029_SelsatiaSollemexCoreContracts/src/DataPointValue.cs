/*
 * Plain mutable pair of a data point id and its value.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public class DataPointValue
    {
        public string Id { get; set; }

        public string Value { get; set; }
    }
}
