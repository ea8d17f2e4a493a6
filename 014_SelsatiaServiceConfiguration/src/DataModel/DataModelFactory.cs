namespace Selsatia.Service.Configuration.DataModel
{
  using System.IO;
  using System.Xml.Linq;

  /// <summary>
  /// The data model factory.
  /// </summary>
  public class DataModelFactory : IDataModelFactory
  {
    #region Fields

    /// <summary>
    /// Parsed once on first use and shared by every later caller; the lazy fill has no locking.
    /// </summary>
    private IDataModel builtInDataModel;

    #endregion

    #region Methods

    /// <summary>
    /// The load.
    /// </summary>
    /// <param name="input">
    /// The input.
    /// </param>
    /// <returns>
    /// The <see cref="IDataModel"/>.
    /// </returns>
    public IDataModel Load(Stream input)
    {
      // Disposing the reader also closes the input stream.
      using (var reader = new StreamReader(input))
      {
        return this.Load(reader);
      }
    }

    /// <summary>
    /// The load.
    /// </summary>
    /// <param name="filePath">
    /// The file path.
    /// </param>
    /// <returns>
    /// The <see cref="IDataModel"/>.
    /// </returns>
    public IDataModel Load(string filePath)
    {
      using (Stream stream = File.OpenRead(filePath))
      {
        return this.Load(stream);
      }
    }

    /// <summary>
    /// The load.
    /// </summary>
    /// <param name="input">
    /// The input.
    /// </param>
    /// <returns>
    /// A <see cref="IDataModel"/>.
    /// </returns>
    public IDataModel Load(TextReader input)
    {
      // Parsing happens in the RestDataModel constructor, so malformed input throws here.
      return new RestDataModel(input);
    }

    /// <summary>
    /// The load.
    /// </summary>
    /// <param name="dataModelDocument">
    /// The data model document.
    /// </param>
    /// <returns>
    /// A new instance of a <see cref="IDataModel"/>
    /// </returns>
    public IDataModel Load(XElement dataModelDocument)
    {
      return new RestDataModel(dataModelDocument);
    }

    /// <summary>
    /// Returns the same cached instance on every call.
    /// </summary>
    public IDataModel CreateBuiltIn()
    {
      if (this.builtInDataModel == null)
      {
        this.builtInDataModel = this.Parse(Resource.BuiltInDataModelXml);
      }

      return this.builtInDataModel;
    }

    /// <summary>
    /// The argument is parsed as XML text, not looked up as a resource name.
    /// </summary>
    public IDataModel Parse(string resourceName)
    {
      using (var reader = new StringReader(resourceName))
      {
        return this.Load(reader);
      }
    }

    #endregion
  }
}
