using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// parameter parsing functionality for both parameter sets hosts and stand-alone generic parameter hosts
    /// </summary>
    public interface IParameterModelsParser
    {
        /// <summary>
        /// parses parameter-sets-xml and generic-parameter-xml representations
        /// to models 
        /// </summary>
        void Parse(XElement parameterSetsXml, XElement genericParametersXml,
            out IParameterSetsModel parameterSetsModel, out IEnumerable<IGenericParameterModel> genericParameters);

        /// <summary>
        /// serializes the generic parameters and parameter sets into xml-representations
        /// </summary>
        void Serialize(IParameterSetsModel parameterSetsModel, IGenericParameterModelBaseList genericParameters,
            out XElement parameterSetsXml, out IEnumerable<XElement> genericParameterXmls);

        /// <summary>
        /// updates the parameter sets and generic parameters from an xml representation
        /// </summary>
        void Update(IParameterSetsModel parameterSetsModel, IGenericParameterModelBaseList genericParameters,
            XElement parameterSetsXml, XElement genericParametersXml);
    }
}
