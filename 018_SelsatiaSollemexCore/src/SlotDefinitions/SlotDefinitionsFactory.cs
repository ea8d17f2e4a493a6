/*
 * Copies a package's slot definitions into a new tree of core model objects: slots and merged
 * slots, their channels, each channel's create function and supported functions, and those
 * functions' datapoints and channel parameters. CreateSlotDefinitionsModel is the entry point, and
 * each private helper maps one level and calls the helper for the next level down. The helpers are
 * lazy iterators, but every call site forces them with ToArray, so the whole tree is built before
 * the entry point returns and no result keeps the source enumerables. Nested collections that are
 * null in the package stay null in the model instead of becoming empty arrays.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    public class SlotDefinitionsFactory : ISlotDefinitionsFactory
    {
        /// <summary>
        /// The package's Slots and MergedSlots are enumerated without a null check, so both must be
        /// present; an empty collection gives an empty array.
        /// </summary>
        public ISlotDefinitionsModel CreateSlotDefinitionsModel(IPackageSlotsDefinitionsModel packageSlotsDefinitions)
        {
            // Slots is assigned before MergedSlots, and each setter on SlotDefinitionsModel
            // rebuilds its combined slot list, so that list holds both kinds only once the second
            // assignment has run.
            return new SlotDefinitionsModel()
            {
                ParameterSetName = packageSlotsDefinitions.ParameterSetName,
                SlotsName = packageSlotsDefinitions.SlotsName,
                Slots = CreateSlotModel(packageSlotsDefinitions.Slots).ToArray(),
                MergedSlots = CreateMergedSlotModel(packageSlotsDefinitions.MergedSlots).ToArray()
            };
        }

        /// <summary>
        /// Yields one SlotModel per package slot in source order; channels come from
        /// CreateSlotChannelModels, which the merged slot mapping also uses.
        /// </summary>
        private IEnumerable<ISlotModel> CreateSlotModel(IEnumerable<IPackageSlotModel> packageSlotModels)
        {
            foreach (var packageSlotModel in packageSlotModels)
            {
                // The `is { }` pattern passes a null SlotChannels through as null, so a slot with
                // no channel list stays distinct from one with an empty list.
                yield return new SlotModel()
                {
                    Id = packageSlotModel.Id,
                    ParameterKey = packageSlotModel.ParameterKey,
                    Name = packageSlotModel.Name,
                    SortId = packageSlotModel.SortId,
                    SlotChannels = packageSlotModel.SlotChannels is { } slotChannels ? CreateSlotChannelModels(slotChannels).ToArray() : null
                };
            }
        }

        private IEnumerable<ISlotChannelModel> CreateSlotChannelModels(IEnumerable<IPackageSlotChannelModel> slotChannels)
        {
            foreach (var slotChannel in slotChannels)
            {
                // CreateFunction is a single object and is mapped directly, while
                // SupportedFunctions is a list that is mapped and materialized like the other
                // nested collections.
                yield return new SlotChannelModel()
                {
                    Default = slotChannel.Default,
                    Id = slotChannel.Id,
                    ParameterValueName = slotChannel.ParameterValueName,
                    CreateFunction = slotChannel.CreateFunction is { } createFunction ? CreateSlotCreateFunctionModel(createFunction) : null,
                    SupportedFunctions = slotChannel.SupportedFunctions is { } supportedFunctions ? CreateSlotSupportedFunctionModels(supportedFunctions).ToArray() : null
                };
            }
        }

        private ISlotCreateFunctionModel CreateSlotCreateFunctionModel(IPackageSlotCreateFunction packageSlotCreateFunction)
        {
            // Unlike a supported function, a create function also carries OverChannelId; its
            // Datapoints and ChannelParameter mapping is the same one
            // CreateSlotSupportedFunctionModels uses.
            return new SlotCreateFunctionModel()
            {
                FunctionId = packageSlotCreateFunction.FunctionId,
                FunctionUrn = packageSlotCreateFunction.FunctionUrn,
                ChannelTypeUrn = packageSlotCreateFunction.ChannelTypeUrn,
                AssignmentType = packageSlotCreateFunction.AssignmentType,
                OverChannelId = packageSlotCreateFunction.OverChannelId,
                Datapoints = packageSlotCreateFunction.Datapoints is { } datapoints ? CreateFunctionDatapointModels(datapoints).ToArray() : null,
                ChannelParameter = packageSlotCreateFunction.ChannelParameter is { } channelParameter ? CreateChannelParameterModels(channelParameter).ToArray() : null
            };
        }

        private IEnumerable<ISlotSupportedFunctionModel> CreateSlotSupportedFunctionModels(IEnumerable<IPackageSlotSupportedFunction> packageSlotSupportedFunctions)
        {
            foreach (var packageSlotSupportedFunction in packageSlotSupportedFunctions)
            {
                yield return new SlotSupportedFunctionModel()
                {
                    FunctionId = packageSlotSupportedFunction.FunctionId,
                    FunctionUrn = packageSlotSupportedFunction.FunctionUrn,
                    ChannelTypeUrn = packageSlotSupportedFunction.ChannelTypeUrn,
                    AssignmentType = packageSlotSupportedFunction.AssignmentType,
                    Datapoints = packageSlotSupportedFunction.Datapoints is { } datapoints ? CreateFunctionDatapointModels(datapoints).ToArray() : null,
                    ChannelParameter = packageSlotSupportedFunction.ChannelParameter is { } channelParameter ? CreateChannelParameterModels(channelParameter).ToArray() : null
                };
            }
        }

        /// <summary>
        /// Serves both create functions and supported functions; each datapoint keeps only its
        /// source and target names.
        /// </summary>
        private IEnumerable<ISlotFunctionDatapointModel> CreateFunctionDatapointModels(IEnumerable<IPackageSlotFunctionDatapoint> packageSlotFunctionDatapoints)
        {
            foreach (var packageSlotFunctionDatapoint in packageSlotFunctionDatapoints)
            {
                yield return new SlotFunctionDatapointModel()
                {
                    SourceName = packageSlotFunctionDatapoint.SourceName,
                    TargetName = packageSlotFunctionDatapoint.TargetName
                };
            }
        }

        private IEnumerable<ISlotChannelParameterModel> CreateChannelParameterModels(IEnumerable<IPackageSlotChannelParameter> packageSlotChannelParameters)
        {
            foreach (var packageSlotChannelParameter in packageSlotChannelParameters)
            {
                // Set, Id and Value are copied as they are, with no conversion.
                yield return new SlotChannelParameterModel()
                {
                    Set = packageSlotChannelParameter.Set,
                    Id = packageSlotChannelParameter.Id,
                    Value = packageSlotChannelParameter.Value
                };
            }
        }

        private IEnumerable<IMergedSlotModel> CreateMergedSlotModel(IEnumerable<IPackageMergedSlotModel> packageSlotModels)
        {
            foreach (var packageSlotModel in packageSlotModels)
            {
                // A merged slot adds Group, GroupName and ParameterValueDefault to the fields of a
                // plain slot, and its ContainedSlots are reduced to ids.
                yield return new MergedSlotModel()
                {
                    Id = packageSlotModel.Id,
                    ParameterKey = packageSlotModel.ParameterKey,
                    Name = packageSlotModel.Name,
                    Group = packageSlotModel.Group,
                    GroupName = packageSlotModel.GroupName,
                    ParameterValueDefault = packageSlotModel.ParameterValueDefault,
                    SortId = packageSlotModel.SortId,
                    SlotChannels = packageSlotModel.SlotChannels is { } slotChannels ? CreateSlotChannelModels(slotChannels).ToArray() : null,
                    ContainedSlots = packageSlotModel.ContainedSlots is { } containedSlots ? CreateContainedSlotModels(containedSlots).ToArray() : null
                };
            }
        }

        private IEnumerable<IContainedSlotModel> CreateContainedSlotModels(IEnumerable<IPackageContainedSlotModel> packageSlotChannelModels)
        {
            foreach (var packageSlotChannelModel in packageSlotChannelModels)
            {
                // Only the Id of a contained slot is kept.
                yield return new ContainedSlotModel()
                {
                    Id = packageSlotChannelModel.Id
                };
            }
        }
    }
}
