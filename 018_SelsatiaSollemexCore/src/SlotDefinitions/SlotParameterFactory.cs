/*
 * Turns a slot host's slot definitions into a parameter set of string selection parameters and
 * adds that set to the host. Slots come from both the definitions' slots and their merged slots.
 * Each yields one string parameter keyed by its ParameterKey, whose value is the Id of its default
 * channel. The injected set creator wraps these parameters under the definitions'
 * ParameterSetName. When a creator returns null, the case is logged at debug level and skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

using ILog = log4net.ILog;

namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    public class SlotParameterFactory : ISlotParameterFactory
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SlotParameterFactory));
        private readonly IParameterModelCreator parameterModelCreator;

        private readonly Func<string, IEnumerable<IParameterModel>, IParameterSetModel> parameterSetCreator;

        public SlotParameterFactory(
            IParameterModelCreator parameterModelCreator,
            Func<string, IEnumerable<IParameterModel>, IParameterSetModel> parameterSetCreator
        )
        {
            this.parameterModelCreator = parameterModelCreator;
            this.parameterSetCreator = parameterSetCreator;
        }

        public void CreateSlotParameterFromSlotDefinitions(ISlotHostModel slotHostModel)
        {
            // Materialized once so the lazy iterator runs a single time. A null host or null slot
            // definitions yield an empty array rather than null, so they are checked separately.
            var selectionParameters = CreateSelectionParameters(slotHostModel)?.ToArray();
            if (selectionParameters != null && slotHostModel?.SlotDefinitions != null)
            {
                var slotParameters = this.parameterSetCreator(
                    slotHostModel.SlotDefinitions.ParameterSetName,
                    selectionParameters
                );
                if (slotParameters != null)
                {
                    // Returning here skips the failure log below; any path that reaches that log
                    // has added nothing to the host.
                    slotHostModel.ParameterSetsModel.Add(slotParameters);
                    return;
                }
            }

            Log.Debug(
                $"Could not create selection parameter set for host '{slotHostModel?.Id}' " +
                $"with key '{slotHostModel?.SlotDefinitions?.ParameterSetName}'."
            );
        }

        private IEnumerable<IParameterStringModel> CreateSelectionParameters(ISlotHostModel slotHostModel)
        {
            var slotDefinitions = slotHostModel?.SlotDefinitions;

            if (slotDefinitions != null)
            {
                // OfType drops null entries and widens Slots to ISlotModelBase, so they can be
                // concatenated with MergedSlots.
                var flattenSlots = slotDefinitions.Slots.OfType<ISlotModelBase>()
                    .Concat(slotHostModel.SlotDefinitions.MergedSlots)
                    .ToArray();

                if (flattenSlots != null)
                {
                    foreach (var slotModel in flattenSlots)
                    {
                        var defaultSelection = this.GetDefaultSelection(slotModel);

                        if (defaultSelection != null)
                        {
                            var parameterStringModel = this.parameterModelCreator.CreateStringParameter(
                                slotModel.ParameterKey,
                                value: defaultSelection,
                                encoding: EncodingTypeEnum.None,
                                dependencies: null,
                                obvobexHint: ObvobexHintEnum.None
                            );
                            if (parameterStringModel != null)
                            {
                                // Yielded lazily: each parameter is created only while the caller
                                // enumerates, which happens in the ToArray call of
                                // CreateSlotParameterFromSlotDefinitions.
                                yield return parameterStringModel;
                                continue;
                            }
                        }

                        // Reached when the parameter creator returns null for this slot; the slot
                        // is left out and enumeration continues.
                        Log.Debug(
                            $"Could not create selection parameter for slot '{slotModel.Id}' " +
                            $"with key '{slotModel.ParameterKey}'."
                        );
                    }
                }
            }
        }

        private string GetDefaultSelection(ISlotModelBase slotModel)
        {
            // Takes the first channel with Default set; channels A (false), B (true) and C (true)
            // give "B". No default channel, or null channels, give an empty string, so the
            // parameter is still created, with an empty value.
            return slotModel.SlotChannels?.FirstOrDefault(channel => channel.Default)?.Id ?? string.Empty;
        }
    }
}
