using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Xml.Entity
{
    /// <summary>
    /// Class ChangeLogDocumentBase.
    /// </summary>
    public class ChangeLogDocumentBase : SelsatiaXmlDocument, IChangeLogDocument
    {
        internal ChangeLogDocumentBase(XElement root) : base(root)
        {
        }

        /// <summary>
        /// Gets or sets the SubType
        /// </summary>
        /// <value>The value of the SubType element; null, and not set, when there is none</value>
        public string SubType
        {
            get => Root.Element(TargetNamespace + "SubType")?.Value;
            set => Root.Element(TargetNamespace + "SubType")?.SetValue(value);
        }
    }
}
