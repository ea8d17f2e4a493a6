using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// parameter parsing functionality
    /// </summary>
    public interface IParameterModelParser
    {
        /// <summary>
        /// parses a parameter xml-representation according to models definition
        /// </summary>
        /// <returns>parameter model</returns>
        IParameterModel Parse(XElement parameterXml);

        /// <summary>
        /// serializes a parameter model object to an xml-representation
        /// </summary>
        /// <param name="unused">when true, any not-explicitly-set attribute is written to xml</param>
        XElement Serialize(IParameterModel parameterModel, bool unused = false);

        /// <summary>
        /// updates a parameter model object from an xml-representation
        /// </summary>
        void Update(IParameterModel parameterModel, XElement parameterXml);
    }
}
