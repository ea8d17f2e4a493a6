namespace Selsatia.Service.Configuration.DataObject
{
  using System;

  /// <summary>
  /// An exception that is raised when using a data object.
  /// </summary>
  [Serializable]
  public class DataObjectException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the DataObjectException class.
    /// </summary>
    /// <param name="message">Some explanatory text about the error.</param>
    public DataObjectException(string message)
      : base(message)
    {
      // do nothing
    }
  }
}
