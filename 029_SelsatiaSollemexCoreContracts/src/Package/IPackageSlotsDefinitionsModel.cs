/*
 * Slot definitions belong to one named parameter set and hold plain slots and merged slots.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System;
  using System.Collections.Generic;

  public interface IPackageSlotsDefinitionsModel
  {
    string ParameterSetName { get; }

    string SlotsName { get; }

    IEnumerable<IPackageSlotModel> Slots { get; }

    IEnumerable<IPackageMergedSlotModel> MergedSlots { get; }

    /// <summary>
    /// The filter is optional and defaults to null; results are typed as IPackageSlotModelBase.
    /// </summary>
    IEnumerable<IPackageSlotModelBase> FindSlots(Predicate<IPackageSlotModelBase> filter = null);
  }

  /// <summary>
  /// Plain slot type that adds nothing to IPackageSlotModelBase.
  /// </summary>
  public interface IPackageSlotModel : IPackageSlotModelBase
  {
  }

  /// <summary>
  /// Links a model to a slot through the slot id.
  /// </summary>
  public interface IPackageSlotRelatedModel
  {
    string SlotId { get; }
  }
}
