namespace Selsatia.Sollemex.Core.Contracts.Releases
{
    using System.Xml.Linq;

    /// <summary>
    /// Fallback source of release data when no online data is available.
    /// </summary>
    public interface IOfflineReleaseFileProvider
    {
        /// <summary>
        /// Reads the locally stored release file
        /// </summary>
        /// <returns>The release document</returns>
        XDocument ReadLocalReleaseFile();
    }
}
