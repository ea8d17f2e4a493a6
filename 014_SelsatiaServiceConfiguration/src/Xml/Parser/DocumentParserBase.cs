using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Xml.Parser
{
    /// <summary>
    /// Class DocumentParserBase.
    /// </summary>
    public class DocumentParserBase
    {
        /// <summary>
        /// TargetNamespace description
        /// </summary>
        protected readonly XNamespace TargetNamespace = Definitions.ConfigurationXmlNamespace;
    }
}
