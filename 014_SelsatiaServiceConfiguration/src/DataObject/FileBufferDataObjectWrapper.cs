/*
 * Passes every IDataObject member straight to the wrapped data object: content type reads and
 * writes, content length, and both serialization directions. The wrapper adds no behavior of its
 * own.
 */
using System.IO;

namespace Selsatia.Service.Configuration.DataObject
{
    public class FileBufferDataObjectWrapper : IDataObject
    {
        private readonly IDataObject dataObject;

        public FileBufferDataObjectWrapper(IDataObject dataObject)
        {
            this.dataObject = dataObject;
        }

        /// <inheritdoc />
        public string ContentType
        {
            get => dataObject.ContentType;
            set => dataObject.ContentType = value;
        }

        /// <inheritdoc />
        public long? ContentLength => dataObject.ContentLength;

        /// <inheritdoc />
        public void Deserialize(Stream inStream)
        {
            dataObject.Deserialize(inStream);
        }

        /// <inheritdoc />
        public void Serialize(Stream outStream)
        {
            dataObject.Serialize(outStream);
        }
    }
}
