/*
 * A parsed set of slot definitions: a parameter set name, plain and merged slots, lookups by
 * predicate, and a check for whether any slots exist. FindSlots defaults its filter to null, while
 * GetFirstMatchingSlotChannel requires one.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotDefinitionsModel
   {
      string          ParameterSetName { get; }
      string          SlotsName { get; }
      IEnumerable<ISlotModel>       Slots { get; }
      IEnumerable<IMergedSlotModel> MergedSlots { get; }

      IEnumerable<ISlotModelBase> FindSlots(Predicate<ISlotModelBase> filter = null);
      ISlotChannelModel GetFirstMatchingSlotChannel(Predicate<ISlotChannelModel> filter);
		bool HasSlots();
	}
}
