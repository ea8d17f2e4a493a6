namespace Selsatia.Sollemex.Core.Contracts.Releases
{
    using System.Xml.Linq;

    /// <summary>
    /// Release parser for the application's own release document.
    /// </summary>
    public interface IObvobexReleaseParser : IReleaseParser
    {
        /// <summary>
        /// Reads the application release out of the release document
        /// </summary>
        /// <param name="document">release document</param>
        /// <returns>The parsed release</returns>
        IObvobexReleaseModel Parse(XDocument document);
    }
}
