/*
 * Kinds of package restriction; Max is the only member and so also the default value.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System.ComponentModel;
  using Selsatia.Sollemex.Universal.Converter;

  [TypeConverter(typeof(StartWithLowerCaseEnumTypeConverter<RestrictionType>))]
  public enum RestrictionType
  {
    Max
  }
}
