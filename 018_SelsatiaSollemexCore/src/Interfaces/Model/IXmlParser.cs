using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Interfaces.Model
{
    /// <summary>
    /// Offers a method to parse xml-objects
    /// </summary>
    public interface IXmlParser
    {
        #region Public Methods

        /// <summary>
        /// Parses the xml-object to a model.
        /// </summary>
        /// <param name="xml">The xml object to be parsed.</param>
        void From(XElement xml);
        #endregion
    }
}
