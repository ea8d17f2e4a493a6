/*
 * Holds the slot definitions built by the factory and keeps a combined array of singleton and
 * merged slots for lookups. Each internal setter copies its input to an array and rebuilds the
 * combined array, so the combined array matches the latest Slots and MergedSlots.
 */
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    public class SlotDefinitionsModel : ISlotDefinitionsModel
    {
        /// <summary>
        /// Slots followed by MergedSlots; null until either setter has run, so FindSlots needs one
        /// of them set first.
        /// </summary>
        private ISlotModelBase[] concatinatedSlots;
        private ISlotModel[] singletonSlots;
        private IMergedSlotModel[] mergedSlots;

        public string ParameterSetName { get; internal set; }

        public string SlotsName { get; internal set; }

        public IEnumerable<ISlotModel> Slots
        {
            get => singletonSlots ?? Array.Empty<ISlotModel>();
            internal set
            {
                singletonSlots = value.ToArray();
                ConcatSlots();
            }
        }

        public IEnumerable<IMergedSlotModel> MergedSlots
        {
            get => mergedSlots ?? Array.Empty<IMergedSlotModel>();
            internal set
            {
                mergedSlots = value.ToArray();
                ConcatSlots();
            }
        }

        public IEnumerable<ISlotModelBase> FindSlots(Predicate<ISlotModelBase> filter = null)
        {
            // A null filter lets every slot through.
            return concatinatedSlots.Where(slot => filter?.Invoke(slot) ?? true);
        }

        public ISlotChannelModel GetFirstMatchingSlotChannel(Predicate<ISlotChannelModel> filter)
        {
            // Slots are offered in combined order, singletons before merged ones.
            return FindSlots().SelectFirstOrDefault(slot => slot.SlotChannels.FirstOrDefault(filter.Invoke));
        }

        public bool HasSlots()
        {
            return Slots.Any() || MergedSlots.Any();
        }

        private void ConcatSlots()
        {
            concatinatedSlots = Slots.Cast<ISlotModelBase>().Concat(MergedSlots).ToArray();
        }
    }
}
