using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
  /// <summary>
  /// Business object that represents common errors as stored in
  /// XML of plugin description
  /// </summary>
  public class RawErrorTypeModel
  {
    /// <summary>
    /// Category of error
    /// </summary>
    public SelsatiaDeviceErrorType ErrorType { get; internal set; }

    /// <summary>
    /// Collection of error information
    /// </summary>
    public IEnumerable<RawErrorModel> Errors { get; internal set; }

    /// <summary>
    /// Collection of action information
    /// </summary>
    public IEnumerable<RawActionModel> Actions { get; internal set; }

    /// <summary>
    /// EntityDefinition for Error entity
    /// </summary>
    public class RawErrorModel
    {
      /// <summary>
      /// Unique error code id
      /// This is an overlay to e.g. GDI-4600 in toolkit
      /// </summary>
      public string Id { get; internal set; }

      /// <summary>
      /// The error text that shall be rendered for the current error.
      /// </summary>
      public string Value { get; internal set; }

    }

    /// <summary>
    /// EntityDefinition for Action entity
    /// </summary>
    public class RawActionModel
    {
      /// <summary>
      /// Unique error code id
      /// This is an overlay to e.g. GDI-4600 in toolkit
      /// </summary>
      public string Id { get; internal set; }

      /// <summary>
      /// The error text that shall be rendered for the current error.
      /// </summary>
      public string Value { get; internal set; }
    }
  }
}
