/*
 * Defines a package sub-component. It combines the component, parameter set, parameter, channel,
 * channel reference and slot host contracts, and adds an integer count and a kind taken from
 * SubComponentType.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System.ComponentModel;
  using Selsatia.Sollemex.Universal.Converter;

  [TypeConverter(typeof(StartWithLowerCaseEnumTypeConverter<SubComponentType>))]
  public enum SubComponentType
  {
    /// <summary>
    /// None is the zero value, so an unset SubComponentType reads as None.
    /// </summary>
    None,
    Contains,
    Extension,
    Simple,
    Complex,
    UserInterface,
    Channel,
    Error
  }

  public interface IPackageSubComponentModel :
    IPackageComponentModelBase,
    IPackageParameterSetsHostModel,
    IPackageParameterHostBaseModel,
    IPackageParameterHostModel,
    IPackageChannelHostModel,
    IPackageChannelRefHostModel,
    IPackageSlotHostModel,
    IPackageModelBase
  {
    int Count { get; }
    SubComponentType Type { get; }
  }
}
