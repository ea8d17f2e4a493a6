/*
 * Reads an error catalogue document into a RawErrorTypeModel. The root element's name selects the
 * error category and determines whether the document is accepted at all. Error entries are taken
 * either directly under the root or from a descriptions wrapper, and action entries come from the
 * error children of an actions element. Each entry keeps its id attribute and its text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawErrorsParser_V1 : RawParserBase, IRawErrorsParser
    {
        /// <summary>
        /// The four accepted root names and the category each one maps to. Any other root name
        /// makes CanParse false and Parse return null.
        /// </summary>
        private static readonly IDictionary<string, SelsatiaDeviceErrorType> RootElementNames = new Dictionary<string, SelsatiaDeviceErrorType>
                                                                                            {
                                                                                                {
                                                                                                    "errors", SelsatiaDeviceErrorType.Gds
                                                                                                },
                                                                                                {
                                                                                                    "gds-api-errors", SelsatiaDeviceErrorType.GdsApi
                                                                                                },
                                                                                                {
                                                                                                    "xml-rpc-errors", SelsatiaDeviceErrorType.XmlRpc
                                                                                                },
                                                                                                {
                                                                                                    "dt-component-errors", SelsatiaDeviceErrorType.DualTecComponents
                                                                                                }
                                                                                            };

        private struct XmlAttributeName
        {
            public const string Id = "id";
        }

        private struct XmlNodeName
        {
            public const string Actions = "actions";
            /// <summary>
            /// The wrapper element that holds the error entries when they are not direct children
            /// of the root.
            /// </summary>
            public const string Errors = "descriptions";
            public const string Error = "error";
        }

        public bool CanParse(XDocument document)
        {
            if (document.Root == null || !RootElementNames.ContainsKey(document.Root.Name.LocalName)) return false;

            var errors = CollectElements(document.Root, XmlNodeName.Errors, XmlNodeName.Error);
            // A document whose error entries all have empty text is rejected even when its root
            // name is known.
            return errors.Any(error => !string.IsNullOrEmpty(error.Value));
        }

        public RawErrorTypeModel Parse(XDocument document)
        {
            if (document.Root == null || !RootElementNames.ContainsKey(document.Root.Name.LocalName)) return null;

            // Errors and Actions are lazy LINQ queries, so each enumeration builds new model
            // objects from the XML.
            return new RawErrorTypeModel { ErrorType = RootElementNames[document.Root.Name.LocalName], Errors = ReadErrors(document.Root), Actions = ReadActions(document.Root) };
        }

        private IEnumerable<RawErrorTypeModel.RawErrorModel> ReadErrors(XElement errorsElement)
        {
            return CollectElements(errorsElement, XmlNodeName.Errors, XmlNodeName.Error).Select(error => new RawErrorTypeModel.RawErrorModel { Id = ReceiveStringAttribute(error, XmlAttributeName.Id), Value = error.Value });
        }

        private IEnumerable<RawErrorTypeModel.RawActionModel> ReadActions(XElement actionsElement)
        {
            // Action entries use the same error element name, but inside actions. A missing
            // actions element gives an empty sequence.
            return (actionsElement.Element(XmlNodeName.Actions)?.Elements(XmlNodeName.Error) ?? Enumerable.Empty<XElement>()).Select(error => new RawErrorTypeModel.RawActionModel { Id = ReceiveStringAttribute(error, XmlAttributeName.Id), Value = error.Value });
        }

        /// <summary>
        /// Direct entries under the root take precedence. For example, &lt;errors&gt;&lt;error
        /// id="1"&gt;X&lt;/error&gt;&lt;/errors&gt; uses the direct child, while
        /// &lt;gds-api-errors&gt;&lt;descriptions&gt;&lt;error/&gt;&lt;/descriptions&gt;&lt;/gds-api-errors&gt;
        /// falls back to the descriptions wrapper. If neither exists, the result is an empty array.
        /// </summary>
        private IEnumerable<XElement> CollectElements(XElement rootElement, string collectionName, string entryName)
        {
            var errors = rootElement.Elements(entryName)?.ToArray();
            return errors != null && errors.Any() ? errors : rootElement.Element(collectionName)?.Elements(entryName)?.ToArray() ?? new XElement[0];
        }
    }
}
