/*
 * Filters imported entries down to location XML: it keeps XML entries from the typed-elements
 * collection whose Type node converts to Generic and whose Subtype node converts to anything other
 * than Function.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex {
    public class LocationFetcher : ILocationFetcher
    {
        private static readonly System.ComponentModel.TypeConverter TypedElementTypeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(TypedElementTypeEnum));
        private static readonly System.ComponentModel.TypeConverter TypedElementSubTypeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
        /// <summary>
        /// The collection name comes from the QualifiedName converter and is lowercased, with
        /// "typedelements" used if the converter or its string is null; the comparison in
        /// GetEntries is case-sensitive, so entry collections must match in lowercase.
        /// </summary>
        private static readonly string TypedElementsIdentifier = System.ComponentModel.TypeDescriptor.GetConverter(typeof(QualifiedName))?.ConvertToString(QualifiedName.TypedElements)?.ToLower() ?? "typedelements";

        public IEnumerable<IXmlEntry> GetEntries(IEnumerable<IEntry> allEntries) {
            foreach(IXmlEntry element in allEntries.OfType<IXmlEntry>()) {
                if(TypedElementsIdentifier.Equals(element.Collection) && IsLocationXml(element)) {
                    yield return element;
                }
            }
        }

        private bool IsLocationXml(IXmlEntry entry) {
            // The Type check runs first and short-circuits, so the Subtype node is only read for
            // Generic elements.
            return TypedElementTypeConverter.ConvertFromString((string) entry.GetNode("Type")) is TypedElementTypeEnum type && type.Equals(TypedElementTypeEnum.Generic) 
                && !TypedElementSubTypeEnum.Function.Equals(TypedElementSubTypeConverter.ConvertFromString((string)entry.GetNode("Subtype"))); 
        }
    }
}
