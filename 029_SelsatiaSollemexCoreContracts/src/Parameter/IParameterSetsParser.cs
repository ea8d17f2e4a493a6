using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Turns parameter sets into XML and applies XML content back onto existing sets.
    /// </summary>
    public interface IParameterSetsParser
    {
        IEnumerable<XElement> Serialize(IParameterSets parameterSets);

        /// <summary>
        ///     Versuch des zzgl-Updates einer ParameterSets-Liste auf Reflexionsbasis.
        ///     Ziel soll es sein geänderte Parameter anzupassen bei gleichhalt aller referenten-Bezüge und anderer Parameter.
        /// </summary>
        /// <param name="parameterSets">Container</param>
        /// <param name="appSpecificParamterXml">Neuer XML-Inhalt. Aus Datenbank oder vergleichbare Quelle.</param>
        void UpdateParameters(IParameterSets parameterSets, XElement appSpecificParamterXml);
    }
}
