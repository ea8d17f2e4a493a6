/*
 * Turns data point, value type and subtype URNs into display text by mapping each URN to a
 * resource key and looking that key up in the Resources_Defintions resources. When no text is
 * found, the last dot-separated segment of the URN is shown instead. The key lists come from the
 * built-in definitions captured once in the constructor. They are produced lazily, so each
 * enumeration reads the definitions' collections as they are at that moment.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;
using System.Linq;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.DataPoints
{
    public class DefinitionsUrnTransformer : IDefinitionsUrnTransformer
    {
        private readonly IDefinitions definitions;

        public DefinitionsUrnTransformer(IDefinitionsFactory definitionsFactory)
        {
            definitions = definitionsFactory.BuiltInDefinitions;
        }

        /// <summary>
        /// Only dots change: "de.selsatia.schema.valuetypes.Binary" becomes
        /// "de_selsatia_schema_valuetypes_Binary". A null urn throws NullReferenceException.
        /// </summary>
        public string GetResourceKey(string urn)
        {
            return urn.Replace(".", "_");
        }

        public string GetLocalizedValue(string dataPointUrn)
        {
            return GetTransformedString(dataPointUrn);
        }

        public IEnumerable<string> GetDataPointResourceKeys()
        {
            foreach (Definitions.DataPoint dataPoint in definitions.GetDataPointCollection())
            {
                yield return GetResourceKey(dataPoint.Urn);
            }
        }

        public string GetLocalizedValueType(string valueTypeUrn)
        {
            return GetTransformedString(valueTypeUrn);
        }

        public IEnumerable<string> GetValueTypeResourceKeys()
        {
            foreach (Definitions.Value valueType in definitions.GetValueTypeCollection())
            {
                yield return GetResourceKey(valueType.Urn);
            }
        }

        public string GetLocalizedSubType(string subtypeUrn)
        {
            return GetTransformedString(subtypeUrn);
        }

        public IEnumerable<string> GetSubtypeResourceKeys()
        {
            foreach (Definitions.Subtype subType in definitions.GetSubTypeCollection())
            {
                yield return GetResourceKey(subType.Urn);
            }
        }

        private string GetTransformedString(string urn)
        {
            string key = GetResourceKey(urn);
            // ResourceManager.GetString looks up the current UI culture and returns null for an
            // absent key, which the check below catches.
            string displayValue = Resources_Defintions.ResourceManager.GetString(key);

            if (string.IsNullOrEmpty(displayValue))
            {
                // Split always returns at least one element, so the fallback is the last
                // dot-separated segment, e.g. "Binary" for "de.selsatia.schema.valuetypes.Binary".
                int segmentCount = Enumerable.Count(urn.Split('.'));
                if (segmentCount > 0)
                {
                    displayValue = urn.Split('.')[segmentCount - 1];
                }
                else
                {
                    displayValue = urn;
                }
            }

            return displayValue;
        }
    }
}
