namespace Selsatia.Service.Configuration.DataObject
{
  using System;
  using System.IO;

  /// <summary>
  /// The base for DataObject DTOs.
  /// </summary>
  public abstract class DataObject : IDataObject
  {
    /// <summary>
    /// Serializes all content of the data object with the given transfer encoding.
    /// </summary>
    /// <param name="outputStream">Output the serialized data object into this stream.</param>
    public abstract void Serialize(Stream outputStream);

    /// <summary>
    /// Deserialize the content of the stream according to the transfer encoding.
    /// </summary>
    /// <param name="inStream">Input in form of a readable stream.</param>
    public abstract void Deserialize(Stream inStream);

    /// <summary>
    /// Initializes a new instance of the DataObject class.
    /// </summary>
    /// <param name="contentType">The content type.</param>
    protected DataObject(string contentType)
    {
      // Content type is required; the content length may be left unknown.
      if (contentType == null)
      {
        throw new ArgumentNullException("contentType");
      }

      ContentType = contentType;
      // Null means the length is not known in advance.
      ContentLength = null;
    }

    /// <summary>
    /// Initializes a new instance of the DataObject class.
    /// </summary>
    /// <param name="contentType">The content type.</param>
    /// <param name="contentLength">The content length.</param>
    protected DataObject(string contentType, long contentLength)
    {
      if (contentType == null)
      {
        throw new ArgumentNullException("contentType");
      }

      ContentType = contentType;
      // Stored as given; no range check, so zero or a negative value passes through.
      ContentLength = contentLength;
    }

    /// <summary>
    /// Gets and sets the content encoding.
    /// </summary>
    public string ContentType { get; set; }

    /// <summary>
    /// Gets the content length.
    /// </summary>
    public long? ContentLength { get; private set; }
  }
}
