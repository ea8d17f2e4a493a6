/*
 * Names the kind of element a restriction depends on: sub-component, channel, channel reference or
 * component.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System.ComponentModel;
  using Selsatia.Sollemex.Universal.Converter;

  [TypeConverter(typeof(StartWithLowerCaseEnumTypeConverter<RestrictionDepedency>))]
  public enum RestrictionDepedency
  {
    /// <summary>
    /// SubComponent is the zero value and thus the default.
    /// </summary>
    SubComponent,
    Channel,
    ChannelRef,
    Component
  }
}
