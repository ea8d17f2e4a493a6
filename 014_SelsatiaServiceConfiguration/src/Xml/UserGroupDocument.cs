using System.Xml;
using System.Xml.Linq;
using Selsatia.Service.Configuration.Xml.Entity;

namespace Selsatia.Service.Configuration.Xml
{
    /// <summary>
    /// Class UserGroupDocument.
    /// </summary>
    public class UserGroupDocument : SelsatiaXmlDocument, IUserGroupDocument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserGroupDocument"/> class.
        /// </summary>
        /// <param name="root">root description</param>
        public UserGroupDocument(XElement root)
            : base(root)
        {
        }

        /// <summary>
        /// Gets or sets the Removable
        /// </summary>
        /// <value>The value of the Removable</value>
        public bool Removable
        {
            get
            {
                XElement elem = Root.Element(TargetNamespace + "Removable");
                // A missing Removable element throws a NullReferenceException, and a value other
                // than the XML boolean forms (true, false, 1, 0) throws a FormatException.
                return XmlConvert.ToBoolean(elem.Value);
            }
            set
            {
                XElement elem = Root.Element(TargetNamespace + "Removable");
                // The setter writes "true" or "false" into an existing element and never creates
                // one.
                elem.Value = XmlConvert.ToString(value);
            }
        }
    }
}
