namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    using System.IO;
    using System.Xml.Linq;

    /// <summary>
    /// One archive entry, readable either as parsed XML or as a raw stream.
    /// </summary>
    public interface IZipEntry
    {
        string FileName { get; }

        /// <summary>
        /// Loads the XML.
        /// </summary>
        XDocument LoadXml();

        /// <summary>
        /// Opens this instance.
        /// </summary>
        Stream Open();

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        void Delete();
    }
}
