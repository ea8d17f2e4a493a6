using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories.DefinitionsFactories
{
    /// <summary>
    /// Converts the parsed slot definitions of a component or of the device features into the package slot model; no
    /// raw definitions give none.
    /// </summary>
    public class DefinitionSlotsFactory : IDefinitionSlotsFactory
    {
        public IPackageSlotsDefinitionsModel Create(IRawSlotsDefinitions slotsDefinitions)
        {
            if (slotsDefinitions == null)
            {
                return null;
            }

            return new PackageSlotsDefinitionsModel
            {
                ParameterSetName = slotsDefinitions.ParameterSetName,
                SlotsName = slotsDefinitions.SlotsName,
                Slots = slotsDefinitions.Slots?.Select(slot => new PackageSlotModel
                {
                    Id = slot.Id,
                    Name = slot.Name,
                    ParameterKey = slot.ParameterKey,
                    Group = slot.Group,
                    GroupName = slot.GroupName,
                    SortId = slot.SortId,
                    SlotChannels = slot.SlotChannels?.Select(CreateSlotChannel).ToArray()
                }).ToArray<IPackageSlotModel>(),
                MergedSlots = slotsDefinitions.MergedSlots?.Select(slot => new PackageMergedSlotModel
                {
                    Id = slot.Id,
                    Name = slot.Name,
                    ParameterKey = slot.ParameterKey,
                    ParameterValueDefault = slot.ParameterValueDefault,
                    Group = slot.Group,
                    GroupName = slot.GroupName,
                    SortId = slot.SortId,
                    ContainedSlots = slot.ContainedSlots?.Select(contained => new PackageContainedSlotModel { Id = contained.Id }).ToArray<IPackageContainedSlotModel>(),
                    SlotChannels = slot.SlotChannels?.Select(CreateSlotChannel).ToArray()
                }).ToArray<IPackageMergedSlotModel>()
            };
        }

        private static IPackageSlotChannelModel CreateSlotChannel(IRawSlotChannel channel) => new PackageSlotChannelModel
        {
            Id = channel.Id,
            ParameterValueName = channel.ParameterValueName,
            Default = channel.Default ?? false,
            CreateFunction = channel.CreateFunction == null ? null : Fill(new PackageSlotCreateFunction { OverChannelId = channel.CreateFunction.OverChannelId }, channel.CreateFunction),
            SupportedFunctions = channel.SupportedFunctions?.Select(function => Fill(new PackageSlotSupportedFunction(), function)).ToArray<IPackageSlotSupportedFunction>()
        };

        private static T Fill<T>(T function, IRawSlotSupportedFunction raw) where T : PackageSlotSupportedFunction
        {
            function.FunctionId = raw.FunctionId;
            function.FunctionUrn = raw.FunctionUrn;
            function.ChannelTypeUrn = raw.ChannelTypeUrn;
            function.AssignmentType = raw.AssignmentType ?? default;
            function.Datapoints = raw.Datapoints?.Select(datapoint => new PackageSlotFunctionDatapoint { SourceName = datapoint.SourceName, TargetName = datapoint.TargetName }).ToArray<IPackageSlotFunctionDatapoint>();
            function.ChannelParameter = raw.ChannelParameter?.Select(parameter => new PackageSlotChannelParameter { Set = parameter.Set, Id = parameter.Id, Value = parameter.Value }).ToArray<IPackageSlotChannelParameter>();
            return function;
        }
    }
}
