namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using Selsatia.Sollemex.Universal.Types;

  /// <summary>
  /// Text that fails ValidityExpression must not reach the channels or a GDS write. The encoded
  /// value must fit in ByteLength bytes.
  /// </summary>
  public interface IPackageParameterStringModel : IPackageParameterModelBase, System.ICloneable
  {
    /// <summary>
    /// Defaultwert des String-Parameters
    /// </summary>
    string DefaultValue { get; }

    /// <summary>
    /// Aller Text, der noch vor dem Zugriff auf Kanäle oder GDS-Schreibvorgang
    /// verwendet werden soll, so definieren, dass der Text auf den angebenden
    /// regulären Ausdruck passt.
    /// </summary>
    string ValidityExpression { get; }

    /// <summary>
    /// Automatisches Encoding der jeweiligen Tokens wie zB. dem Namen 
    /// </summary>
    EncodingTypeEnum Encoding { get; }

    /// <summary>
    /// Beschreibt die maximale Anzahl an Bytes, die für einen String-Parameter
    /// im Gerät für z.B. die Logischen Kanalnamen zur Verfügung stehen. 
    /// </summary>
    int ByteLength { get; }
  }
}
