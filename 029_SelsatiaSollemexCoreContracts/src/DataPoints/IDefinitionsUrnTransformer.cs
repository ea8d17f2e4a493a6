/*
 * Maps definition urns to resource keys and localized text for three kinds of urn: data points,
 * value types and subtypes. Each kind has a lookup for one urn and a method listing all of its
 * resource keys.
 */
namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    using System.Collections.Generic;

    public interface IDefinitionsUrnTransformer 
    {
        /// <since>1.5.0</since>
        string GetResourceKey(string urn);

        /// <since>1.5.0</since>
        string GetLocalizedValue(string dataPointUrn);

        /// <since>1.5.0</since>
        IEnumerable<string> GetDataPointResourceKeys();

        /// <since>1.5.0</since>
        string GetLocalizedValueType(string valueTypeUrn);

        /// <since>1.5.0</since>
        IEnumerable<string> GetValueTypeResourceKeys();

        /// <since>1.5.0</since>
        string GetLocalizedSubType(string subtypeUrn);

        /// <since>1.5.0</since>
        IEnumerable<string> GetSubtypeResourceKeys();
    }
}
