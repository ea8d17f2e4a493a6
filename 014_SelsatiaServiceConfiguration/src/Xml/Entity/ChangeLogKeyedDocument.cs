/*
 * Wraps a change-log element and reads and writes the Key and Parameter values held under its
 * Keyed child. Both properties walk from Root to Keyed and then to Key or Parameter. The getters
 * return null and the setters do nothing when either element is missing, so the setters never
 * create elements. The inherited constructor first requires the common entity children on root.
 */
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Xml.Entity
{
    /// <summary>
    /// Class ChangeLogKeyedDocument.
    /// </summary>
    public class ChangeLogKeyedDocument : ChangeLogDocumentBase, IChangeLogKeyedDocument
    {
        /// <summary>
        /// Built once in the configuration namespace, so a Keyed, Key or Parameter element with the
        /// same local name but another namespace or none is not matched.
        /// </summary>
        private static readonly XName ElementKeyedName = Definitions.ConfigurationXmlNamespace + "Keyed";
        private static readonly XName ElementKeyName = Definitions.ConfigurationXmlNamespace + "Key";
        private static readonly XName ElementParameterName = Definitions.ConfigurationXmlNamespace + "Parameter";

        internal ChangeLogKeyedDocument(XElement root) : base(root)
        {
        }

        /// <summary>
        /// Gets or sets the Key
        /// </summary>
        /// <value>The value of the Key</value>
        public string Key
        {
            get
            {
                var keyedElement = Root.Element(ElementKeyedName);
                if (keyedElement != null)
                {
                    // Element returns only the first match, so with several Keyed or Key elements
                    // only the first of each is read or written.
                    keyedElement = keyedElement.Element(ElementKeyName);
                    if (keyedElement != null)
                    {
                        return keyedElement.Value;
                    }
                }

                return null;
            }

            set
            {
                var keyedElement = Root.Element(ElementKeyedName);
                if (keyedElement != null)
                {
                    keyedElement = keyedElement.Element(ElementKeyName);
                    if (keyedElement != null)
                    {
                        // SetValue replaces all content of the Key element with the text, and a
                        // null value throws ArgumentNullException.
                        keyedElement.SetValue(value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Parameter
        /// </summary>
        /// <value>The value of the Parameter</value>
        public string Parameter
        {
            get
            {
                var keyedElement = Root.Element(ElementKeyedName);
                if (keyedElement != null)
                {
                    keyedElement = keyedElement.Element(ElementParameterName);
                    if (keyedElement != null)
                    {
                        return keyedElement.Value;
                    }
                }

                return null;
            }

            set
            {
                var keyedElement = Root.Element(ElementKeyedName);
                if (keyedElement != null)
                {
                    keyedElement = keyedElement.Element(ElementParameterName);
                    if (keyedElement != null)
                    {
                        // The same as for Key: without a Parameter element under Keyed, the value
                        // is silently dropped.
                        keyedElement.SetValue(value);
                    }
                }
            }
        }
    }
}
