/*
 * The common shape of a slot: its identity and name, the parameter key it is tied to, its
 * grouping, a string sort id and the channels it offers.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System.Collections.Generic;

  public interface IPackageSlotModelBase
  {
    string Id { get; }

    string Name { get; }

    string ParameterKey { get; }

    string Group { get; }

    string GroupName { get; }

    string SortId { get; }

    IEnumerable<IPackageSlotChannelModel> SlotChannels { get; }
  }
}
