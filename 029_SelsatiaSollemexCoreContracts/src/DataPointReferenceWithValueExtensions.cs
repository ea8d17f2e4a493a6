namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Conversions of data point references.
    /// </summary>
    public static class DataPointReferenceWithValueExtensions
    {
        /// <summary>
        /// A new reference of the derived type holding the same data point, value and urn.
        /// </summary>
        public static T ToDerived<T>(this IDataPointReferenceWithValue source)
            where T : IDataPointReferenceWithValue, new()
        {
            return new T { EntityId = source.EntityId, Value = source.Value, Urn = source.Urn };
        }
    }
}
