using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// parameter parsing functionality
    /// </summary>
    public interface IParameterSetModelParser
    {
        /// <summary>
        /// parses a parameter set xml-representation according to models definition
        /// </summary>
        /// <returns>parameter set model</returns>
        IParameterSetModel Parse(XElement parameterSetXml);

        /// <summary>
        /// serializes a parameter set model object to an xml-representation
        /// </summary>
        XElement Serialize(IParameterSetModel parameterSetModel, params IEvaluatedParameterUsage[] evaluatedParameter);

        /// <summary>
        /// updates a parameter set model object from an xml-representation
        /// </summary>
        void Update(IParameterSetModel parameterSetModel, XElement parameterSetXml);
    }
}
