/*
 * Chooses how a parameter is matched on adoption: by host type URN or by host type, each combined
 * with either parameter id or parameter key, or not at all.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System.ComponentModel;
  using Selsatia.Sollemex.Universal.Converter;

  [TypeConverter(typeof(DefaultEnumTypeConverter<ParameterAdoptionType>))]
  public enum ParameterAdoptionType
  {
    HostTypeUrnParameterId,
    HostTypeUrnParameterKey,
    HostTypeParameterId,
    HostTypeParameterKey,
    /// <summary>
    /// None is the last member, so an unassigned ParameterAdoptionType is HostTypeUrnParameterId,
    /// not None.
    /// </summary>
    None
  }
}
