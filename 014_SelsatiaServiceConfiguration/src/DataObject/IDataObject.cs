using System.IO;

namespace Selsatia.Service.Configuration.DataObject
{
    /// <summary>
    ///     Generic daten object upon which all kinds of data objects are based.
    /// </summary>
    public interface IDataObject
    {
        /// <summary>
        ///     The intended content type, e.g. Content-Type in conjunction with HTTP.
        /// </summary>
        string ContentType { get; set; }

        /// <summary>
        /// The exact content length of the data object.
        /// </summary>
        long? ContentLength { get; }

        /// <summary>
        /// Deserializes the content of the stream and replaces its current data initially.
        /// </summary>
        /// <param name="inStream">
        /// The stream with serialized data.
        /// </param>
        void Deserialize(Stream inStream);

        /// <summary>
        /// Serializes the inner data into the stream.
        /// </summary>
        /// <param name="outStream">
        /// The stream into which the data has to be written.
        /// </param>
        void Serialize(Stream outStream);    
    }
}
