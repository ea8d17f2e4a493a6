namespace Selsatia.Service.Configuration.DataObject
{
  using System;
  using System.IO;

  /// <summary>
  /// A data object that has a stream for its byte data.
  /// </summary>
  public class BinaryDataObject : DataObject, IDisposable
  {
    /// <summary>
    /// ContentLength stays null with this overload, so the length is unknown to callers.
    /// </summary>
    public BinaryDataObject(Stream stream, string contentType)
      : base(contentType)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }

      this.Content = stream;
    }

    /// <summary>
    /// Takes the length from the caller; it is not checked against the stream.
    /// </summary>
    public BinaryDataObject(Stream stream, string contentType, long contentLength)
      : base(contentType, contentLength)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }

      this.Content = stream;
    }

    /// <summary>
    /// Gets the stream that contains the data.
    /// </summary>
    /// <remarks>
    /// A binary data object is responsible for disposing the stream.
    /// </remarks>
    public Stream Content { get; private set; }

    /// <summary>
    /// Deserialize is not supported for this data object.
    /// Use constructor instead.
    /// </summary>
    /// <param name="inStream">Ignored</param>
    public override void Deserialize(Stream inStream)
    {
      throw new NotSupportedException("Use constructor for providing stream in this data object.");
    }

    /// <summary>
    /// Copies the content into the output stream.
    /// </summary>
    /// <param name="outputStream">The output stream.</param>
    public override void Serialize(Stream outputStream)
    {
      // use copyTo to abstract buffer dependent code
      Content.CopyTo(outputStream, 4096 * 4);
    }

    #region IDisposable Members

    /// <summary>
    /// Disposes the content stream, which this object owns.
    /// </summary>
    public void Dispose()
    {
      Content.Dispose();
    }

    #endregion
  }
}
