/*
 * Works out which slots of a slot host become active or inactive when an operation is chosen on a
 * single or merged slot, or when that choice is cleared. The public methods dispatch on whether
 * the slot is an ISlotModel or an IMergedSlotModel. UpdateActivation first resolves which related
 * slot owns the selected operation id, then builds a result of activations (one active operation
 * id, the rest inactive) and deactivations (every id inactive). Relations come from the host's
 * SlotDefinitions: a single slot relates to the merged slots listing its id, and a merged slot to
 * the host slots whose ids it contains. Apart from the logger no state is kept, and each call
 * builds a fresh result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.SlotDefinitions
{
    public class SlotActivationEvaluator : ISlotActivationEvaluator
    {
        /// <summary>
        /// Shared logger for this class; it records a debug note on ambiguous merged-slot
        /// membership and errors from the update paths.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SlotActivationEvaluator));

        public ISlotActivationResult UpdateActivation<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase sourceSlotModel, string selectedOperationId) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            // The resolved slot may differ from the source, since choosing an operation on a
            // merged slot can resolve to one of its single slots and vice versa; both are passed
            // on so the update methods can compare their kinds.
            ISlotModelBase slotModel = EvaluateSelectedSlot(slotHostModel, sourceSlotModel, selectedOperationId);

            switch (slotModel)
            {
                case ISlotModel singleSlot:
                    return UpdateSlotActivation(slotHostModel, singleSlot, selectedOperationId, sourceSlotModel);
                case IMergedSlotModel mergedSlot:
                    return UpdateMergedSlotActivation(slotHostModel, mergedSlot, selectedOperationId, sourceSlotModel);
                // Any other ISlotModelBase, and a null slot, match no type pattern and yield a
                // null result.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Clearing a single slot reactivates it on its default channel; clearing a merged slot
        /// deactivates it and reactivates its contained single slots on their defaults.
        /// </summary>
        public ISlotActivationResult ClearActivation<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase sourceSlotModel) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            switch (sourceSlotModel)
            {
                case ISlotModel singleSlotModel:
                    return ClearSlotActivation(singleSlotModel);
                case IMergedSlotModel mergedSlotModel:
                    return ClearMergedSlotActivation(slotHostModel, mergedSlotModel);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The lazy related-slot sequences are materialised with ToArray, and the requested slot is
        /// first; neighbours of a single slot are not included here.
        /// </summary>
        public IEnumerable<ISlotModelBase> GetRelatedSlots<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModelBase) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            switch (slotModelBase)
            {
                case ISlotModel singleSlotModel:
                    return GetRelatedSlots(slotHostModel, singleSlotModel).ToArray();
                case IMergedSlotModel mergedSlotModel:
                    return GetRelatedSlots(slotHostModel, mergedSlotModel).ToArray();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Example: merged slot M contains S1 (channels a, b) and S2 (channel c), and M lists no
        /// channel c; selecting c on M gives related slots [M, S1, S2] and returns S2. With no
        /// match, a merged source falls back to its first contained slot and a single source stays
        /// itself.
        /// </summary>
        private ISlotModelBase EvaluateSelectedSlot<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase sourceSlotModel, string selectedOperationId) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            ISlotModelBase[] slotModelBases;

            switch (sourceSlotModel)
            {
                case ISlotModel singleSlot:
                    slotModelBases = GetRelatedSlots(slotHostModel, singleSlot).ToArray();
                    break;
                case IMergedSlotModel mergedSlot:
                    slotModelBases = GetRelatedSlots(slotHostModel, mergedSlot)?.ToArray() ?? Array.Empty<ISlotModelBase>();
                    break;
                default:
                    slotModelBases = Array.Empty<ISlotModelBase>();
                    break;
            }

            if (slotModelBases.Any())
            {
                // The source heads the related list, so it wins whenever it lists the id itself; a
                // null selectedOperationId matches no channel.
                ISlotModelBase slotModelBase = slotModelBases.FirstOrDefault(relatedSlot => relatedSlot.SlotChannels.Any(slotChannel => slotChannel.Id.Equals(selectedOperationId)));
                if (slotModelBase != null)
                {
                    return slotModelBase;
                }
                if (sourceSlotModel is IMergedSlotModel mergedSlot)
                {
                    // Falls back to the merged source when the host yields none of its contained
                    // slots.
                    return slotModelBases.FirstOrDefault(slot => !ReferenceEquals(slot, mergedSlot)) ?? sourceSlotModel;
                }
            }

            return sourceSlotModel;
        }

        /// <summary>
        /// The wide branch runs when the choice came from a merged slot or this slot is disabled;
        /// otherwise only this slot is activated.
        /// </summary>
        private ISlotActivationResult UpdateSlotActivation<TSlotHost>(TSlotHost slotHostModel, ISlotModel slotModel, string selectedOperationId, ISlotModelBase sourceSlot) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            if (sourceSlot is IMergedSlotModel || !slotModel.Enabled)
            {
                // Includes neighbours so the sibling single slots of each merged slot containing
                // this slot are reset too.
                ISlotModelBase[] affectedSlots = GetRelatedSlots(slotHostModel, slotModel, true)?.ToArray();
                if (affectedSlots != null)
                {
                    // Siblings that do not list the selected id are reactivated on their default
                    // channel; a slot picked by a channel match lists the id and so is filtered
                    // out here.
                    ISlotActivation[] slotActivations = affectedSlots
                        .OfType<ISlotModel>().Where(slot => slot.SlotChannels.All(ch => !ch.Id.Equals(selectedOperationId)))
                        .Select(slot => EvaluateSlotActivation(slot)).ToArray();

                    // Each merged slot containing the chosen slot gets every channel id marked
                    // inactive, so it does not stay active next to the chosen single slot.
                    ISlotDeactivation[] slotDeactivations = affectedSlots
                        .OfType<IMergedSlotModel>().Select(EvaluateMergedSlotDeactivation).ToArray();

                    string activeOperationId = EvaluateActiveOperationId(slotModel, selectedOperationId);
                    string[] inactiveOperationIds = EvaluateInactiveOperationIds(slotModel, activeOperationId);

                    SlotActivation slotActivation = new SlotActivation
                    {
                        ActiveOperationId = activeOperationId,
                        Slot = slotModel,
                        InactiveOperationIds = inactiveOperationIds
                    };

                    // The chosen slot's activation comes first, ahead of the reset siblings.
                    return new SlotActivationResult
                    {
                        ActiveSlots = new[] { slotActivation }.Concat(slotActivations),
                        InactiveSlots = slotDeactivations
                    };
                }
                Log.Error($"No suitable slots are found for '{slotModel.Id}'.");
                return null;
            }

            // Plain case: an enabled single slot chosen from itself only has its active and
            // inactive operation ids recalculated.
            string opId = EvaluateActiveOperationId(slotModel, selectedOperationId);

            string[] opIds = EvaluateInactiveOperationIds(slotModel, opId);

            SlotActivation slotAct = new SlotActivation
            {
                ActiveOperationId = opId,
                Slot = slotModel,
                InactiveOperationIds = opIds
            };

            return new SlotActivationResult
            {
                ActiveSlots = new[] { slotAct },
                InactiveSlots = Array.Empty<ISlotDeactivation>()
            };
        }

        private ISlotActivationResult UpdateMergedSlotActivation<TSlotHost>(TSlotHost slotHostModel, IMergedSlotModel mergedSlotModel, string selectedOperationId, ISlotModelBase sourceSlot) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            // Mirror of the single-slot case: when the choice came from a single slot or this
            // merged slot is disabled, contained single slots are deactivated and the merged slot
            // is activated. No neighbours are needed because its related list already holds all
            // contained slots.
            if (sourceSlot is ISlotModel || !mergedSlotModel.Enabled)
            {
                ISlotModelBase[] affectedSlots = GetRelatedSlots(slotHostModel, mergedSlotModel)?.ToArray();

                if (affectedSlots != null)
                {
                    // The merged slot heads affectedSlots and is dropped by the OfType filter, so
                    // only contained single slots get all their ids marked inactive.
                    ISlotDeactivation[] slotDeactivations = affectedSlots
                        .OfType<ISlotModel>().Select(EvaluateSlotDeactivation).ToArray();

                    string activeOperationId = EvaluateActiveOperationId(mergedSlotModel, selectedOperationId);
                    string[] inactiveOperationIds = EvaluateInactiveOperationIds(mergedSlotModel, activeOperationId);

                    SlotActivation slotActivation = new SlotActivation
                    {
                        ActiveOperationId = activeOperationId,
                        Slot = mergedSlotModel,
                        InactiveOperationIds = inactiveOperationIds
                    };

                    return new SlotActivationResult
                    {
                        ActiveSlots = new[] { slotActivation },
                        InactiveSlots = slotDeactivations
                    };
                }
                Log.Error($"No suitable slots are found for '{mergedSlotModel.Id}'.");
                return null;
            }

            string activeOperationIdz = EvaluateActiveOperationId(mergedSlotModel, selectedOperationId);
            string[] inactiveOperationIdz = EvaluateInactiveOperationIds(mergedSlotModel, activeOperationIdz);

            SlotActivation slotActivationz = new SlotActivation
            {
                ActiveOperationId = activeOperationIdz,
                Slot = mergedSlotModel,
                InactiveOperationIds = inactiveOperationIdz
            };
            return new SlotActivationResult
            {
                ActiveSlots = new[] { slotActivationz },
                InactiveSlots = Array.Empty<ISlotDeactivation>()
            };
        }

        private ISlotActivationResult ClearSlotActivation(ISlotModel slotModel)
        {
            ISlotActivation slotActivation = EvaluateSlotActivation(slotModel);

            return new SlotActivationResult
            {
                ActiveSlots = new[] { slotActivation },
                InactiveSlots = Array.Empty<ISlotDeactivation>()
            };
        }

        /// <summary>
        /// Without a selected id this activates the default channel, which is how the clear and
        /// sibling-reset paths use it.
        /// </summary>
        private ISlotActivation EvaluateSlotActivation(ISlotModel slotModel, string selectedOperationId = null)
        {
            string opId = EvaluateActiveOperationId(slotModel, selectedOperationId);

            string[] opIds = EvaluateInactiveOperationIds(slotModel, opId);

            SlotActivation slotAct = new SlotActivation
            {
                ActiveOperationId = opId,
                Slot = slotModel,
                InactiveOperationIds = opIds
            };
            return slotAct;
        }

        /// <summary>
        /// No active id is passed, so every channel id of the slot lands in InactiveOperationIds.
        /// </summary>
        private ISlotDeactivation EvaluateSlotDeactivation(ISlotModel slotModel)
        {
            string[] opIds = EvaluateInactiveOperationIds(slotModel);

            SlotDeactivation slotDeact = new SlotDeactivation
            {
                Slot = slotModel,
                InactiveOperationIds = opIds
            };
            return slotDeact;
        }

        private string EvaluateActiveOperationId(ISlotModelBase selectedSlotModel, string selectedOperationId = null)
        {
            // Falls back from the selected id to the first channel flagged Default, then to an
            // empty string. Example: channels A (default) and B with no selection give "A".
            string activeOperationId = selectedOperationId
                                       ?? selectedSlotModel.SlotChannels.FirstOrDefault(slotChannel => slotChannel.Default)?.Id
                                       ?? string.Empty;

            return activeOperationId;
        }

        private string[] EvaluateInactiveOperationIds(ISlotModelBase selectedSlotModel, string activeOperationId = null)
        {
            // The predicate keeps each channel whose id differs from the active id; a non-null id
            // never equals null, so a null active id keeps every id. Example: channels A, B, C
            // with active B give [A, C].
            string[] inactiveOperationIds = selectedSlotModel.SlotChannels.WhereSelect(slotChannel => !slotChannel.Id.Equals(activeOperationId), slotChannel => slotChannel.Id).ToArray();

            return inactiveOperationIds;
        }

        private ISlotActivationResult ClearMergedSlotActivation<TSlotHost>(TSlotHost slotHostModel, IMergedSlotModel mergedSlotModel) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            // OfType drops the merged slot heading its own related list, leaving each contained
            // single slot to be reactivated on its default channel.
            ISlotActivation[] slotActivations = GetRelatedSlots(slotHostModel, mergedSlotModel).OfType<ISlotModel>().Select(slot => EvaluateSlotActivation(slot)).ToArray();

            ISlotDeactivation slotDeactivation = EvaluateMergedSlotDeactivation(mergedSlotModel);

            return new SlotActivationResult
            {
                ActiveSlots = slotActivations,
                InactiveSlots = new[] { slotDeactivation }
            };
        }

        private ISlotDeactivation EvaluateMergedSlotDeactivation(IMergedSlotModel mergedSlotModel)
        {
            string[] opIds = EvaluateInactiveOperationIds(mergedSlotModel);

            SlotDeactivation slotDeact = new SlotDeactivation
            {
                Slot = mergedSlotModel,
                InactiveOperationIds = opIds
            };
            return slotDeact;
        }

        /// <summary>
        /// Gets all slots that are connected somehow to the provided slot.
        /// <para>This means if the slot is part of a merged slot.</para>
        /// It also provides divers sort of linked slots.
        /// <para>Eg. select a merged slot, then also the single slots, which are part of the merged slot must be included</para>
        /// </summary>
        private IEnumerable<ISlotModelBase> GetRelatedSlots<TSlotHost>(TSlotHost slotHostModel, ISlotModel slotModel, bool includingNeighbors = false) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            // An iterator: nothing runs until enumeration, and the given slot is yielded first,
            // even when it has no id.
            yield return slotModel;
            string singleSlotId = slotModel.Id;

            if (singleSlotId != null)
            {
                // Null when the host has no SlotDefinitions or no MergedSlots, which ends the
                // sequence after the slot itself.
                IMergedSlotModel[] relatedMergedSlots = slotHostModel.SlotDefinitions?.MergedSlots?
                    .Where(mergedSlot => mergedSlot.ContainedSlots.Any(contained => singleSlotId.Equals(contained.Id))).ToArray();

                if (relatedMergedSlots != null)
                {
                    // Membership in several merged slots is only logged at debug level; each of
                    // them is still yielded.
                    if (relatedMergedSlots.Length > 1)
                    {
                        Log.Debug($"There is more than one merged slot related to the slot '{slotModel.Id}'.\nMake sure that only the slot is used in only one merged slot.");
                    }

                    if (relatedMergedSlots.Any())
                    {
                        foreach (IMergedSlotModel relatedMergedSlot in relatedMergedSlots)
                        {
                            yield return relatedMergedSlot;

                            if (includingNeighbors)
                            {
                                // Collects the contained single slots of all related merged slots
                                // through the merged-slot overload, which brings back the given
                                // slot too since it is one of them.
                                ISlotModel[] neighborSingleSlots = relatedMergedSlots.SelectMany(mergedSlot => GetRelatedSlots(slotHostModel, mergedSlot)).OfType<ISlotModel>().ToArray();

                                if (neighborSingleSlots != null)
                                {
                                    foreach (ISlotModel neighborSingleSlot in neighborSingleSlots)
                                    {
                                        yield return neighborSingleSlot;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets all slots that are connected to the provided slot.
        /// <para>It returns also the single slots that are part of the given merged slot.</para>
        /// </summary>
        private IEnumerable<ISlotModelBase> GetRelatedSlots<TSlotHost>(TSlotHost slotHostModel, IMergedSlotModel mergedSlotModel) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
        {
            // Contained ids are matched against the host's Slots, so single slots come out in host
            // order and ids with no matching host slot are dropped.
            string[] relatedSingleSlotIds = mergedSlotModel.ContainedSlots.Select(contained => contained.Id).ToArray();
            if (relatedSingleSlotIds != null)
            {
                ISlotModelBase[] slotsInMergedSlot = slotHostModel.SlotDefinitions?.Slots?.Where(slot => relatedSingleSlotIds.Contains(slot.Id)).ToArray();
                if (slotsInMergedSlot != null)
                {
                    // The merged slot is first, which EvaluateSelectedSlot and
                    // ClearMergedSlotActivation rely on.
                    return new[] { mergedSlotModel }.Concat(slotsInMergedSlot);
                }
            }
            // Without SlotDefinitions or Slots on the host, the merged slot is returned alone.
            return new[] { mergedSlotModel };
        }
    }
}
