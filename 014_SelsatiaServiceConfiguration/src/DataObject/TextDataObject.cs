namespace Selsatia.Service.Configuration.DataObject
{
  using System;

  /// <summary>
  /// An abstract text data object.
  /// </summary>
  public abstract class TextDataObject : DataObject, ITextDataObject
  {
    /// <summary>
    /// Initializes a new instance of the TextDataObject class
    /// assigning a contentType
    /// </summary>
    /// <param name="contentType">The content type of this data object</param>
    protected TextDataObject(string contentType, System.Text.Encoding encoding)
      : base(contentType)
    {
      // Required because text objects are always written in an explicit encoding.
      if (encoding == null)
      {
        throw new ArgumentNullException("encoding");
      }

      Encoding = encoding;
    }

    /// <summary>
    /// Gets and sets the Encoding
    /// </summary>
    public System.Text.Encoding Encoding { get; set; }
  }
}
