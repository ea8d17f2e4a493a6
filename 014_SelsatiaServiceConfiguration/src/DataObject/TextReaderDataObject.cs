/*
 * Streams the text of a supplied TextReader to an output stream in the object's Encoding,
 * consuming and disposing the reader in one Serialize call.
 */
namespace Selsatia.Service.Configuration.DataObject
{
  using System;
  using System.IO;

  public class TextReaderDataObject : TextDataObject
  {
    private const int BufferSize = 4096;

    private readonly TextReader reader;

    /// <summary>
    /// Sets no reader; Serialize needs the one given to the other constructor.
    /// </summary>
    public TextReaderDataObject(string contentType, System.Text.Encoding encoding)
      : base(contentType, encoding)
    {
      // nothing to do
    }

    public TextReaderDataObject(string contentType, System.Text.Encoding encoding, TextReader body)
      : base(contentType, encoding)
    {
      if (body == null)
      {
        throw new ArgumentNullException("body");
      }

      this.reader = body;
    }

    #region Overrides of DataObject

    public override void Serialize(Stream outputStream)
    {
      try
      {
        var writer = new StreamWriter(outputStream, this.Encoding, TextReaderDataObject.BufferSize);

        int charsRead;
        var buffer = new char[TextReaderDataObject.BufferSize];

        // Copies in chunks of at most 4096 chars: 10,000 chars take reads of 4096, 4096 and 1808,
        // then Read returns 0 and the loop ends.
        while ((charsRead = reader.Read(buffer, 0, buffer.Length)) > 0)
        {
          writer.Write(buffer, 0, charsRead);
        }

        // The writer is flushed rather than disposed, which leaves outputStream open for the
        // caller.
        writer.Flush();
      }
      finally
      {
        this.reader.Dispose();
      }
    }

    public override void Deserialize(Stream inStream)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
