using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core
{
    /// <summary>
    /// Helper for parsing the proprietary gdz-Parameters <see cref="XmlNode"/>
    /// </summary>
    public class GdsParameterSetParser
    {
        /// <summary>
        /// Parses the parameters of the underlying Xml representation.
        /// </summary>
        /// <param name="xmlInterpreter">
        /// The XML micro model.
        /// </param>
        /// <returns>
        /// The <see cref="CoreObjects.ParameterSet"/>
        /// </returns>
        public static CoreObjects.ParameterSet Parse(IXmlInterpreter xmlInterpreter)
        {
            // A new, empty set is built on every call; results of earlier calls are not shared.
            var parameterSet = new CoreObjects.ParameterSet();
            var rootNodeParameters = xmlInterpreter.GetNodes("Parameters");

            // Every Parameters node is read, so parameters from several such nodes end up in one
            // set.
            parameterSet.Clear();
            foreach (var node in rootNodeParameters)
            {
                ParseParametersAndAddToDict(node, parameterSet);
            }

            return parameterSet;
        }

        /// <summary>
        /// Adds a parameter with the given set, key and value to the Parameters node.
        /// </summary>
        public static void Serialize<T>(SystemTypeEnum set, string nodeName, T customTypeValue, IXmlInterpreter xmlInterpreter)
        {
            // Values are converted with the invariant culture so the stored text does not depend
            // on the user's locale.
            var converter = TypeDescriptor.GetConverter(typeof(T));
            string value = converter.ConvertToInvariantString(customTypeValue);
            // Parameters with an empty key or empty converted value are skipped, as is everything
            // when there is no Parameters node.
            if (!string.IsNullOrEmpty(nodeName) && !string.IsNullOrEmpty(value))
            {
                var node = xmlInterpreter.GetNode("Parameters");
                if (node != null)
                {
                    var element = new XElement(XmlNamespace.Configuration + "Parameter");
                    element.Add(new XAttribute("Set", set));
                    element.Add(new XAttribute("Key", nodeName));
                    element.Add(new XAttribute("Value", value));
                    node.Add(element);
                }
            }
        }

        /// <summary>
        /// Parse all Parameters and add them to the parameter set
        /// </summary>
        /// <param name="parameterElement">
        /// The parameter element. 
        /// </param>
        /// <param name="parameterSet">
        /// Parameter set where the Parameters are added.
        /// </param>
        private static void ParseParametersAndAddToDict(XElement parameterElement, CoreObjects.ParameterSet parameterSet)
        {
            // Only children named Parameter are read, matched on local name whatever their
            // namespace.
            foreach (var element in parameterElement.Elements())
            {
                if (element.Name.LocalName == "Parameter")
                {
                    string set = string.Empty;
                    string key = string.Empty;
                    string value = string.Empty;

                    // A parameter is added only when Set, Key and Value are all present; a missing
                    // attribute drops the whole entry without an error.
                    var setAttribute = element.Attribute("Set");
                    if (setAttribute != null)
                    {
                        set = setAttribute.Value;

                        var keyAttribute = element.Attribute("Key");
                        if (keyAttribute != null)
                        {
                            key = keyAttribute.Value;

                            var valueAttribute = element.Attribute("Value");
                            if (valueAttribute != null)
                            {
                                value = valueAttribute.Value;
                                parameterSet.Add(set, key, value);
                            }
                        }
                    }
                }
            }
        }
    }
}
