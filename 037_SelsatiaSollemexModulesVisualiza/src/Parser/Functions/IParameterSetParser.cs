using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Modules.Visualization.Models.Functions;

namespace Selsatia.Sollemex.Modules.Visualization.Parser.Functions
{
    /// <summary>
    /// handles Parameter[...][s]
    /// </summary>
    /// <remarks>
    /// The parameter[...] are containers managing a collection of <see cref="Parameter"/>
    /// FunctionModels and ParameterModelBases implement this (statefull) interface for serialization and deserialization of themselfes. 
    /// </remarks>
    internal interface IParameterSetParser
    {
        /// <summary>
        /// Produces one element per parameter set.
        /// </summary>
        IEnumerable<XElement> Serialize(Parameters parameterSets);
        /// <summary>
        /// Replaces the given app-specific data from its XML form; this follows Parameters.Update,
        /// which clears existing sets first.
        /// </summary>
        void UpdateParameters(Parameters appSpecificData, XElement appSpecificParamterXml);
    }
}
