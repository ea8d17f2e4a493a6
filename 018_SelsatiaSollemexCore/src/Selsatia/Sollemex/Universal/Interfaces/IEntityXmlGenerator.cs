namespace Selsatia.Sollemex.Universal.Interfaces
{
    using System.Xml.Linq;

    /// <summary>
    /// Each implementation writes one entity to XML.
    /// </summary>
    public interface IEntityXmlGenerator
    {
        /// <summary>
        /// Creates the xelement with the data of the object
        /// </summary>
        XElement Create();
    }
}
