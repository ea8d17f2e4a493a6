/*
 * Restricts which channels a channel parameter may offer; it is the type of
 * IParameterChannelModel.RestrictSelection.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System.ComponentModel;
  using Selsatia.Sollemex.Universal.Converter;

  [TypeConverter(typeof(DefaultEnumTypeConverter<ParameterChannelSelectionType>))]
  public enum ParameterChannelSelectionType
  {
    /// <summary>
    /// All is the zero value, so an unassigned selection means All.
    /// </summary>
    All,
    Parent,
    None,
    Both
  }
}
