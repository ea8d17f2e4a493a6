namespace Selsatia.Sollemex.Core.Contracts.Package
{
  /// <summary>
  /// Values are unsigned, so Minimum can never be negative. DefaultValue is a string and has to be
  /// parsed against Minimum and Maximum.
  /// </summary>
  public interface IPackageParameterUIntegerModel : IPackageParameterModelBase, System.ICloneable
  {
    /// <summary>
    /// Der erlaubter Minimal-Wert des (numerischen) Parameters
    /// </summary>
    uint Minimum { get; }

    /// <summary>
    /// Der erlaubter Maximal-Wert des (numerischen) Parameters
    /// </summary>
    uint Maximum { get; }

    /// <summary>
    /// Die Auflösung des (numerischen) Parameters.
    /// </summary>
    uint Resolution { get; }

    /// <summary>
    /// Die verwendete Einheit des (numerischen) Parameters
    /// </summary>
    string Unit { get; }

    /// <summary>
    /// Der Default-Wert des (numerischen) Parameters als String.
    /// </summary>
    string DefaultValue { get; }
  }
}
