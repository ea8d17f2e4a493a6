using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// parameter parsing functionality
    /// </summary>
    public interface IParameterSetsModelParser
    {
        /// <summary>
        /// parses a parameter sets xml-representation according to models definition
        /// </summary>
        /// <returns>parameter sets model</returns>
        IParameterSetsModel Parse(XElement parameterSetsXml);

        /// <summary>
        /// serializes a parameter sets model object to an xml-representation
        /// </summary>
        XElement Serialize(IParameterSetsModel parameterSetsModel, params IEvaluatedParameterUsage[] evaluatedParameter);

        /// <summary>
        /// updates a parameter set model object from an xml-representation
        /// </summary>
        void Update(IParameterSetsModel parameterSetsModel, XElement parameterSetsXml);
    }
}
