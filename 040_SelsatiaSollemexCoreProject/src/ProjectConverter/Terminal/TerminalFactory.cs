/*
 * Reads an XML configuration stream and converts each KNX project in it into a project-creation
 * model. Each model holds a building, floor and room tree of typed elements plus at most one
 * visualization device with functions, datapoint views and one KNX group-address channel.
 * CreateModel drives the flow: read the content, collect every existing id, record header info,
 * convert the projects, then map collected errors and warnings to Failed, PartialSuccess or
 * Success. One HashSet of used ids is passed through the converters, and each new id is the
 * current maximum plus one, added at once, so the order of calls decides the numbers. Problems go
 * into the result details as errors or warnings, or are only logged, depending on how they affect
 * the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Parser;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules;
using Selsatia.Sollemex.Core.Project.ProjectCreation.Models;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Parser;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using IProject = Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models.IProject;
using IFunction = Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models.IFunction;
using IDevice = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IDevice;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal
{
    /// <summary>
    /// Implements ITerminalFactory. CreateModel is the only public entry besides the constructor,
    /// and every private converter below is reached from it through ConvertProjects.
    /// </summary>
    public class TerminalFactory : ITerminalFactory
    {
        /// <summary>
        /// Accepts a datapoint type id made of two dot-separated digit groups, such as "1.001". A
        /// value like "5" or "1.x" fails and CheckDptId drops that group address.
        /// </summary>
        private static readonly Regex DptIdExpression = new Regex(@"^\d+\.\d+$");
        /// <summary>
        /// Accepts a group address with two or three slash-separated digit groups, such as "1/2" or
        /// "1/2/3". Any other shape is rejected by ConvertAddress before parsing is attempted.
        /// </summary>
        private static readonly Regex GroupAddressExpression = new Regex(@"^\d+/\d+(/\d+)?$");
		/// <summary>
		/// Room type ids that FindPossibleRoomForDevice prefers when placing the visualization
		/// device. A room of any other type is used only when no room has one of these types.
		/// </summary>
		private static readonly int[] RoomTypeForDevice = new[] { 3, 4, 11, 12, 13, 14, 23, 24 };
        /// <summary>
        /// Prepended to a mapping datapoint's NameResource to form the resource key used to look up
        /// a localized datapoint name.
        /// </summary>
        private const string DatapointNameResourcePrefix = "DatapointName";
        /// <summary>
        /// Type URN given to the single group-address channel built by ConvertKnxGaChannel.
        /// </summary>
        private const string KnxGaChannelTypeUrn = "de.selsatia.schema.channels.KnxGaChannel";
        private const int DefaultBuildingIcon = 63;
        private const int DefaultFloorIcon = 55;
        private const int DefaultRoomType = 1;
        /// <summary>
        /// Logger for problems that are only logged and do not go into the result details, so they
        /// do not change the conversion result.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(TerminalFactory));
        /// <summary>
        /// Local name the XML root element must have; TryReadContent compares only the local name,
        /// so a namespace on the root does not matter.
        /// </summary>
        private const string RootNodeName = "configuration";
        /// <summary>
        /// Matches a leading major.minor.build triple; anything after it, such as a fourth
        /// component, is ignored by GetTerminalVersion.
        /// </summary>
        private static readonly Regex FileVersionExpression = new Regex(@"^\d+\.\d+\.\d+");

		/// <summary>
		/// Placeholder tokens replaced by string.Replace in the resource message templates below;
		/// each message uses only the tokens it needs.
		/// </summary>
		private const string ReplaceVersion = @"{version}";
		private const string ReplaceDate = @"{date}";
		private const string ReplaceValue = @"{value}";
		private const string ReplaceName = @"{name}";
		private const string ReplaceId = @"{id}";
		private const string ReplaceCount = @"{count}";
		private const string ReplaceMax = @"{max}";
		private const string ReplaceOld = @"{old}";
		private const string ReplaceNew = @"{new}";

        /// <summary>
        /// Configuration parsers looked up by an integer key; CreateModel always uses key 1.
        /// </summary>
        private readonly IIndex<int, IConfigurationParser> configurationParsers;
        /// <summary>
        /// Supplies function, datapoint and room matches per terminal version, and checks whether a
        /// terminal version and a device package are supported.
        /// </summary>
        private readonly ITerminalMappingService terminalMappingService;
        /// <summary>
        /// Enumerated by FindVisualizationDevices to find candidate device packages.
        /// </summary>
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;
        /// <summary>
        /// Used with the mapping service to reject device candidates in FindMostMatchingDevice.
        /// </summary>
        private readonly IObvobexConfigurationValidator obvobexConfigurationValidator;

        #region Convert to IDevice

        /// <summary>
        /// Returns either a one-element array or an empty array, because at most one visualization
        /// device is created per project.
        /// </summary>
        private IEnumerable<IDevice> ConvertDevices(int terminalVersion, IResultDetails details, HashSet<int> usedIds, IProject project)
        {
            IDevice defaultVisualizationDevice = CreateDefaultVisualizationDevice(terminalVersion, details, usedIds, project);
            if (defaultVisualizationDevice != null)
            {
                return new[] { defaultVisualizationDevice };
            }

            return new IDevice[0];
        }

        /// <summary>
        /// Builds the device only when both a target room and a supported device package are found;
        /// either lookup failing adds an error and yields null. The functions are made into an
        /// array before the channels are built. ConvertChannels reads their datapoint views to set
        /// datapoint RefIds, and this order also gives the view ids lower numbers than the channel
        /// id.
        /// </summary>
        private IDevice CreateDefaultVisualizationDevice(int terminalVersion, IResultDetails details, HashSet<int> usedIds, IProject project)
        {
            int roomId = FindPossibleRoomForDevice(details, project);

            IPackageDeviceModel device = FindMostMatchingDevice(terminalVersion, details);

            // A room id of 0 is FindPossibleRoomForDevice's "not found" value, so a real room with
            // id 0 also prevents device creation.
            if (roomId != 0 && !string.IsNullOrWhiteSpace(device?.PackageId))
            {
                // The set is never empty here, because EvaluateUsedIds added at least this
                // project's id. With used ids {1, 5, 9}, the device gets id 10 and 10 is added so
                // later allocations continue at 11.
                int deviceId = usedIds.Max() + 1;
                usedIds.Add(deviceId);

                Contracts.ProjectCreation.IFunction[] functions = ConvertFunctions(terminalVersion, device, details, usedIds, project).ToArray();

                return new Device
                {
                    Id = deviceId,
                    RefIds = new[] { roomId },
                    PackageId = device.PackageId,
                    Components = new IComponent[0],
                    Functions = functions,
                    Channels = ConvertChannels(terminalVersion, device, details, usedIds, project, functions).ToArray()
                };
            }

            return null;
        }

        /// <summary>
        /// Looks at every room of every floor; a floor whose Rooms is null adds nothing. The chosen
        /// room's id is returned, or 0 with an error when no room with an id is found.
        /// </summary>
        private int FindPossibleRoomForDevice(IResultDetails details, IProject project)
        {
            var rooms = project.Floors.SelectMany(floor => floor.Rooms ?? new IRoom[0]).ToArray();

            // First choice is the first room whose type is in RoomTypeForDevice. If there is none,
            // or that room has no id, the first room overall is taken. With rooms of types 1, 12,
            // 3 in that order, the room of type 12 is chosen.
            int? roomId = rooms.FirstOrDefault(r => r.TypeId.HasValue && RoomTypeForDevice.Contains(r.TypeId.Value))?.Id ??
                          rooms.FirstOrDefault()?.Id;

            if (!roomId.HasValue)
            {
                details.AddError(TerminalProjectConverterResource.ResultDetailNoRoomFound);
            }

            return roomId.GetValueOrDefault();
        }

        /// <summary>
        /// Picks the visualization package with the highest firmware version that also passes the
        /// configuration validator and the terminal mapping. Failing candidates are removed one by
        /// one and the search repeats. An error is added and null returned when no candidate is
        /// left.
        /// </summary>
        private IPackageDeviceModel FindMostMatchingDevice(int terminalVersion, IResultDetails details)
        {
            IList<IPackageDeviceModel> visualizationDevices = FindVisualizationDevices().ToList();

            if (visualizationDevices.Any())
            {
                IPackageDeviceModel mostMatchedDevice = null;
                // The loop repeats while no candidate is chosen yet or the current one is rejected
                // by either check. Validation is done in that order, so the mapping check runs
                // only for devices the validator accepts.
                while (mostMatchedDevice == null ||
                       !obvobexConfigurationValidator.Validate(mostMatchedDevice) ||
                       !terminalMappingService.ValidateDeviceMapping(terminalVersion, mostMatchedDevice.PackageId))
                {
                    // && binds before ||, so this reads: first pass, or the rejected candidate was
                    // removed and others remain. With A 2.1, B 2.3 and C 2.3, B is tried first,
                    // then C, then A. If A is also rejected the list is empty and the else branch
                    // ends the loop.
                    if (mostMatchedDevice == null || visualizationDevices.Remove(mostMatchedDevice) && visualizationDevices.Any())
                    {
                        Version latestVersion = visualizationDevices.Max(device => device.FirmwareVersion);

                        // If two remaining devices report the same highest firmware version, the
                        // first one in list order is tried first.
                        mostMatchedDevice = visualizationDevices.First(device =>
                                                                            device.FirmwareVersion.Equals(latestVersion));
                    }
                    else
                    {
                        // Clearing the candidate makes the check after the loop fall through to
                        // the "no device found" error.
                        mostMatchedDevice = null;
                        break;
                    }
                }

                if (mostMatchedDevice != null)
                {
                    return mostMatchedDevice;
                }
            }

            details.AddError(TerminalProjectConverterResource.ResultDetailNoDeviceFound, ResultDetailTypeEnum.PackageModel);

            return null;
        }

        /// <summary>
        /// Lazily yields packages of system type KnxAndIp that have at least one sub-device whose
        /// applications include the visualization server type. Every device yielded therefore has
        /// at least one sub-device.
        /// </summary>
        private IEnumerable<IPackageDeviceModel> FindVisualizationDevices()
        {
            foreach (IPackageDeviceModel device in localDevicePackageCollection)
            {
                if (device.SystemType == SystemTypeEnum.KnxAndIp)
                {
                    bool isVisualization =
                        device.SubDevices.Any(subDevice => subDevice.Applications.ApplicationTypes.Contains(
                                                  ApplicationType.VisuServer));

                    if (isVisualization)
                    {
                        yield return device;
                    }
                }
            }
        }

        /// <summary>
        /// Converts every KNX function in rooms with an id, but yields only up to the device's
        /// function limit; functions past the limit are still converted and counted. The limit sums
        /// FunctionsPerProject over all sub-devices, with a missing visualization section counting
        /// as 0. Aggregate has no seed, but the device came from FindVisualizationDevices and so
        /// has a sub-device. Example: sub-devices offering 50 and 0 give a limit of 50.
        /// </summary>
        private IEnumerable<Contracts.ProjectCreation.IFunction> ConvertFunctions(int terminalVersion, IPackageDeviceModel device, IResultDetails details, HashSet<int> usedIds, IProject project)
        {
            // Get the max count of functions
            int maximumOfFunctions = device.SubDevices.Select(sd => sd.Applications.Visualization?.FunctionsPerProject ?? 0)
                                           .Aggregate((pre, add) => pre + add);
            int createdFunctions = 0;

            // Iterate over all rooms and their functions
            foreach (IFloor floor in project.Floors)
            {
                // Unlike FindPossibleRoomForDevice, Rooms and Functions are not replaced by an
                // empty array when null here.
                foreach (IRoom room in floor.Rooms)
                {
                    // A room without an id cannot be referenced by a function's RefIds, so all
                    // functions in that room are skipped with one error.
                    if (!room.Id.HasValue)
                    {
                        details.AddError(TerminalProjectConverterResource.ResultDetailFunctionInInvalidRoom.Replace(ReplaceName, room.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
                        continue;
                    }

                    foreach (IFunction function in room.Functions)
                    {
                        Contracts.ProjectCreation.IFunction createdFunction = ConvertFunction(terminalVersion, device, details, usedIds, function, room.Id.Value);
                        if (createdFunction != null)
                        {
                            // The counter grows for every converted function, so after 53
                            // conversions against a limit of 50, the first 50 are yielded and the
                            // warning reports 53 and 50.
                            if (++createdFunctions <= maximumOfFunctions)
                            {
                                yield return createdFunction;
                            }
                        }
                    }
                }
            }

            // This runs only once the caller enumerates to the end, which the ToArray in
            // CreateDefaultVisualizationDevice does.
            if (createdFunctions > maximumOfFunctions)
            {
                details.AddWarn(TerminalProjectConverterResource.ResultDetailMaximumFunctions.Replace(ReplaceCount, createdFunctions.ToString()).Replace(ReplaceMax, maximumOfFunctions.ToString()));
            }
        }

        /// <summary>
        /// Checks run in a fixed order: KNX system, then type id, then function id. A non-KNX
        /// function is only logged, while a missing type or id adds a warning. A function is built
        /// only when the mapping gives both URNs and the function has group addresses.
        /// </summary>
        private Contracts.ProjectCreation.IFunction ConvertFunction(int terminalVersion, IPackageDeviceModel device, IResultDetails details, HashSet<int> usedIds, IFunction function, int roomId)
        {
            if (function.SystemId != SystemIdEnum.Knx)
            {
                Log.Info(TerminalProjectConverterResource.ResultDetailFunctionInInvalidSystem.Replace(ReplaceName, function.Name ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceId, function.SystemId?.ToString() ?? TerminalProjectConverterResource.PlaceholderUnknown));
                return null;
            }

            if (!function.TypeId.HasValue)
            {
                details.AddWarn(TerminalProjectConverterResource.ResultDetailFunctionWithInvalidType.Replace(ReplaceName, function.Name ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceId, function.TypeId?.ToString() ?? TerminalProjectConverterResource.PlaceholderUnknown));
                return null;
            }

            if (!function.Id.HasValue)
            {
                details.AddWarn(TerminalProjectConverterResource.ResultDetailFunctionWithInvalidId.Replace(ReplaceName, function.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
                return null;
            }

            // Also adds a warning or log entry when the mapping is unknown or incomplete.
            IFunctionMatch functionMatch = GetFunctionMatch(terminalVersion, device, details, function);

            if (functionMatch != null && functionMatch.FunctionUrn != null && functionMatch.ChannelUrn != null)
            {
                string functionName = string.IsNullOrWhiteSpace(function.Name) ? string.Empty : function.Name;

                // The group addresses are not read here; CreateKnxDatapoints turns them into
                // datapoints later. Here they only decide whether the function is kept.
                if (function.GroupAddresses.Any())
                {
                    // The package channel supplies the data points that become datapoint views. If
                    // no channel is found, the function is still created, just without views.
                    IPackageFunctionChannelModel packageFunctionChannel = GetPackageFunctionChannel(device, functionMatch);

                    IPackageDataPointModel[] packageDataPoints = packageFunctionChannel?.DataPoints?.ToArray() ?? new IPackageDataPointModel[0];

                    return new Function
                    {
                        Id = function.Id.Value,
                        IconId = functionMatch.IconId,
                        Name = string.IsNullOrWhiteSpace(function.Name) ? string.Empty : function.Name,
                        TypeUrn = functionMatch.FunctionUrn,
                        ChannelTypeUrn = functionMatch.ChannelUrn,
                        RefIds = new[] { roomId},
                        DatapointViews = ConvertDatapointViews(details, usedIds, functionMatch, functionName, packageDataPoints).ToArray(),
                        Parameters = new IParameter[0]
                    };
                }

                // Reached only for a fully matched function without group addresses; such
                // functions are dropped and only logged.
                Log.Debug(TerminalProjectConverterResource.ResultDetailFunctionWithoutGroupAddresses.Replace(ReplaceName, functionName ?? TerminalProjectConverterResource.PlaceholderUnknown));
            }

            return null;
        }

        /// <summary>
        /// Looks up the mapping for the function's type on this device package. An unknown type
        /// adds a warning, while a match with a blank function or channel URN is only logged. The
        /// match is returned in both cases, and the caller decides whether it is usable.
        /// </summary>
        private IFunctionMatch GetFunctionMatch(int terminalVersion, IPackageDeviceModel device, IResultDetails details, IFunction function)
        {
            IFunctionMatch functionMatch = terminalMappingService.GetMatchingFunction(terminalVersion,
                                                                                      device.PackageId,
                                                                                      function.TypeId.GetValueOrDefault());

            if (functionMatch != null)
            {
                if (string.IsNullOrWhiteSpace(functionMatch.FunctionUrn) || string.IsNullOrWhiteSpace(functionMatch.ChannelUrn))
                {
                    Log.Warn(TerminalProjectConverterResource.ResultDetailFunctionTypeNotSupported.Replace(ReplaceName, function.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
                }
            }
            else
            {
                details.AddWarn(TerminalProjectConverterResource.ResultDetailFunctionTypeIsUnknown.Replace(ReplaceName, function.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
            }

            return functionMatch;
        }

        /// <summary>
        /// Yields one view per package data point that the function match knows about; unmatched
        /// data points are skipped.
        /// </summary>
        private IEnumerable<IDatapointView> ConvertDatapointViews(IResultDetails details, HashSet<int> usedIds, IFunctionMatch functionMatch, string functionName, params IPackageDataPointModel[] packageDataPoints)
        {
            foreach (IPackageDataPointModel packageDataPoint in packageDataPoints)
            {
                IDatapointView datapointView = CreateDatapointView(details, usedIds, functionMatch, functionName, packageDataPoint);

                if (datapointView != null)
                {
                    yield return datapointView;
                }
            }
        }

        /// <summary>
        /// A package data point is matched when the function match has a datapoint whose ReadIndex
        /// or WriteIndex equals the data point's index. Only matched points use up a new id. The
        /// view keeps the package index, which GetRefIds later compares with the match's read and
        /// write indexes.
        /// </summary>
        private IDatapointView CreateDatapointView(IResultDetails details, HashSet<int> usedIds, IFunctionMatch functionMatch, string functionName, IPackageDataPointModel packageDataPoint)
        {
            IDatapointMatch datapointMatch = functionMatch.Datapoints.FirstOrDefault(dp => dp.ReadIndex.Equals(packageDataPoint.Index) ||
                                                                                           dp.WriteIndex.Equals(packageDataPoint.Index));

            if (datapointMatch != null)
            {
                int datapointViewId = usedIds.Max() + 1;
                usedIds.Add(datapointViewId);

                return new DatapointView
                {
                    Id = datapointViewId,
                    Index = packageDataPoint.Index,
                    Urn = packageDataPoint.TypeUrn
                };
            }
            else
            {
                Log.Debug(TerminalProjectConverterResource.ResultDetailNoDatapointForFunction.Replace(ReplaceValue, packageDataPoint.Name ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceName, functionName ?? TerminalProjectConverterResource.PlaceholderUnknown));
                return null;
            }
        }

        /// <summary>
        /// Walks sub-devices, then their functions with the match's function URN, then those
        /// functions' channels with the match's channel URN. The first channel found is returned.
        /// </summary>
        private IPackageFunctionChannelModel GetPackageFunctionChannel(IPackageDeviceModel device, IFunctionMatch functionMatch)
        {
            foreach (IPackageSubDeviceModel packageSubDeviceModel in device.SubDevices)
            {
                foreach (IPackageFunctionModel packageFunctionModel in packageSubDeviceModel.Functions)
                {
                    if (packageFunctionModel.TypeUrn.Equals(functionMatch.FunctionUrn))
                    {
                        foreach (IPackageChannelModel packageFunctionChannelModel in packageFunctionModel.Channels)
                        {
                            if (packageFunctionChannelModel.TypeUrn.Equals(functionMatch.ChannelUrn))
                            {
                                // If the first matching channel is not an
                                // IPackageFunctionChannelModel, the cast gives null and the search
                                // stops there rather than looking at later channels.
                                return packageFunctionChannelModel as IPackageFunctionChannelModel;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Always returns exactly one channel in practice, since ConvertKnxGaChannel never returns
        /// null; the array forms keep the same shape as ConvertDevices.
        /// </summary>
        private IEnumerable<IChannel> ConvertChannels(int terminalVersion, IPackageDeviceModel device, IResultDetails details, HashSet<int> usedIds, IProject project, IEnumerable<Contracts.ProjectCreation.IFunction> createdFunctions)
        {
            IChannel knxGaChannel = ConvertKnxGaChannel(terminalVersion, device, details, usedIds, project, createdFunctions);
            if (knxGaChannel != null)
            {
                return new[] { knxGaChannel };
            }

            return new IChannel[0];
        }

        private IChannel ConvertKnxGaChannel(int terminalVersion, IPackageDeviceModel device, IResultDetails details, HashSet<int> usedIds, IProject project, IEnumerable<Contracts.ProjectCreation.IFunction> createdFunctions)
        {
            // The channel id is taken before the object initializer runs CreateKnxDatapoints, so
            // the channel's id is lower than all of its datapoints' ids.
            int channelId = usedIds.Max() + 1;
            usedIds.Add(channelId);

            return new Channel
            {
                Id = channelId,
                TypeUrn = KnxGaChannelTypeUrn,
                Parameters = new IParameter[0],
                Datapoints = CreateKnxDatapoints(terminalVersion, device, details, usedIds, project, createdFunctions).ToArray()
            };
        }

        /// <summary>
        /// Walks the same rooms and KNX functions as ConvertFunctions, with the same skips, and
        /// collects group-address datapoints up to the sum of DataPointsPerDevice over the
        /// sub-devices. Datapoints past the limit are built and allocate ids but are not yielded; a
        /// warning then reports the total against the limit.
        /// </summary>
        private IEnumerable<IDatapoint> CreateKnxDatapoints(int terminalVersion, IPackageDeviceModel device, IResultDetails details, HashSet<int> usedIds, IProject project, IEnumerable<Contracts.ProjectCreation.IFunction> createdFunctions)
        {
            // Get the max count of datapoints
			int maximumOfDataPoints = device.SubDevices.Select(sd => sd.Applications.DeviceStack?.DataPointsPerDevice ?? 0).Aggregate((pre, add) => pre + add);
            int createdDataPoints = 0;

            // Made into an array once, so each function below searches a fixed list.
            Contracts.ProjectCreation.IFunction[] alreadyCreatedFunctions = createdFunctions.ToArray();

            foreach (IFloor floor in project.Floors)
            {
                foreach (IRoom room in floor.Rooms)
                {
                    if (!room.Id.HasValue)
                    {
                        continue;
                    }

                    foreach (IFunction function in room.Functions)
                    {
                        if (!function.Id.HasValue)
                        {
                            continue;
                        }

                        if (!function.TypeId.HasValue)
                        {
                            continue;
                        }

                        if (function.SystemId != SystemIdEnum.Knx)
                        {
                            continue;
                        }

                        // Functions that were not created, or were cut off by the function limit,
                        // give null here. They are then passed no views, so GetRefIds finds
                        // nothing and none of their group addresses become datapoints.
                        Contracts.ProjectCreation.IFunction alreadyFunctionCreated = alreadyCreatedFunctions.SingleOrDefault(func => func.Id.Equals(function.Id));

                        foreach (IDatapoint datapoint in CreateKnxDatapoints(terminalVersion, device,
                                                                             details, usedIds, function,
                                                                             alreadyFunctionCreated?.DatapointViews?.ToArray() ??
                                                                             new IDatapointView[0]))
                        {
                            if (datapoint != null)
                            {
                                if (++createdDataPoints <= maximumOfDataPoints)
                                {
                                    yield return datapoint;
                                }
                            }
                        }
                    }
                }
            }

            if (createdDataPoints > maximumOfDataPoints)
            {
				details.AddWarn(TerminalProjectConverterResource.ResultDetailMaximumDatapoints.Replace(ReplaceCount, createdDataPoints.ToString()).Replace(ReplaceMax, maximumOfDataPoints.ToString()));
            }
        }

        /// <summary>
        /// Builds the datapoints of one function from its group addresses. Each address with a
        /// valid datapoint type id is split into a common name and a suffix, and the suffix is
        /// matched against the read and write suffixes from the mapping. Addresses that resolve to
        /// no datapoint view are dropped. Results with the same name are merged into one datapoint,
        /// but only within this function.
        /// </summary>
        private IEnumerable<IDatapoint> CreateKnxDatapoints(int terminalVersion, IPackageDeviceModel device, IResultDetails details, HashSet<int> usedIds,
                                                            IFunction function, params IDatapointView[] datapointViews)
        {
            var groupAddressesToCreate = (function.GroupAddresses ?? new IGroupAddress[0]).Select(groupAddress =>
                                                              {
                                                                  if (CheckDptId(details, groupAddress))
                                                                  {
                                                                      // Splits at the last "="; "Kitchen light=SW" gives
                                                                      // the common name "Kitchen light". A name without
                                                                      // "=" is used whole, and a null name becomes empty.
                                                                      string commonName = !(groupAddress.AddressName?.Contains("=") ?? false) ? groupAddress.AddressName ?? string.Empty : groupAddress.AddressName.Substring(0, groupAddress.AddressName.LastIndexOf('='));

                                                                      // The text after the last "=", such as "SW" in the
                                                                      // example above, is matched against the mapping's
                                                                      // read and write suffixes. A name without "=" gives
                                                                      // an empty suffix.
                                                                      string groupAddressSuffix = groupAddress.AddressName?.Contains("=") ?? false
                                                                          ? groupAddress.AddressName.Substring(groupAddress.AddressName.LastIndexOf('=') + 1)
                                                                          : string.Empty;

                                                                      // The mapping is looked up again for each group
                                                                      // address instead of reusing the match from
                                                                      // ConvertFunction. A missing match or datapoint list
                                                                      // gives an empty array.
                                                                      IDatapointMatch[] datapointsMatched = terminalMappingService.GetMatchingFunction(terminalVersion,
                                                                                             device.PackageId,
                                                                                             function.TypeId.GetValueOrDefault())?.Datapoints?.ToArray() ?? new IDatapointMatch[0];

                                                                      // SingleOrDefault expects at most one mapping
                                                                      // datapoint per read suffix and one per write
                                                                      // suffix. One group address can match a read entry,
                                                                      // a write entry, both or neither.
                                                                      IDatapointMatch readMatch = datapointsMatched.SingleOrDefault(dp => dp.ReadSuffix?.Equals(groupAddressSuffix) ?? false);
                                                                      IDatapointMatch writeMatch = datapointsMatched.SingleOrDefault(dp => dp.WriteSuffix?.Equals(groupAddressSuffix) ?? false);

                                                                      // The read match's resource name wins when both
                                                                      // matches carry one.
                                                                      string resourceName = readMatch?.NameResource ?? writeMatch?.NameResource;

                                                                      // The key is the prefix plus the resource name; if
                                                                      // the resource is missing or blank, the datapoint
                                                                      // name part stays empty.
                                                                      string commonNameResource = !string.IsNullOrWhiteSpace(resourceName) ? TerminalProjectConverterResource.ResourceManager.GetString(DatapointNameResourcePrefix + resourceName) : null;

                                                                      string datapointName = !string.IsNullOrWhiteSpace(commonNameResource) ? commonNameResource : string.Empty;

                                                                      // Only the view ids linked to the matched read and
                                                                      // write indexes count. With no linked view, the
                                                                      // address has no place in the device and is dropped.
                                                                      int[] refIds = GetRefIds(readMatch, writeMatch, datapointViews).ToArray();
                                                                      if(!refIds.Any())
                                                                      {
                                                                          Log.Debug(TerminalProjectConverterResource.ResultDetailGroupAddressHasNoMatch.Replace(ReplaceValue, groupAddress.AddressName ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceName, function.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
                                                                          return null;
                                                                      }

                                                                      // e.g. Sw-Lichtaktor-Pr?senz h?ngt=ETS_Object_1
                                                                      // Sw-Lichtaktor-Pr?senz - Sw-Lichtaktor-Pr?senz h?ngt

                                                                      return
                                                                          new
                                                                              Tuple
                                                                              <string,
                                                                              string,
                                                                              string,
                                                                              ushort?,
                                                                              ushort?, int[]
                                                                              >
                                                                          (commonName +
                                                                           " - "
                                                                           + datapointName
                                                                           , groupAddress.DptId,
                                                                           groupAddress
                                                                               .DptName,
                                                                           readMatch == null ? (ushort?) null : ConvertAddress(details, groupAddress),
                                                                           writeMatch == null ? (ushort?) null : ConvertAddress(details, groupAddress),
                                                                           refIds);
                                                                  }

                                                                  // Reached when the datapoint type id fails
                                                                  // CheckDptId, which has already added a warning.
                                                                  return null;
                                                              })
                                                              .Where(dp => dp !=
                                                                           null);

            // Keyed by datapoint name, which is the tuple's first item, so two group addresses
            // with the same common name and datapoint name end up in one datapoint. For example,
            // "Kitchen light=SW" and "Kitchen light=SWS" merge when both map to the same name
            // resource.
            IDictionary<string, KnxDatapoint> createdDatapoints =
                new Dictionary<string, KnxDatapoint>();
            // The lazy Select above runs here, once, in group-address order; this is also when its
            // warnings and ConvertAddress's warnings are added.
            foreach (var
                addressToCreate in groupAddressesToCreate)
            {
                // A read address marks the datapoint to be read at start; without a read address
                // the value stays null.
                string defaultValueInit = addressToCreate.Item4.HasValue ? "readonstart" : null;

                if (createdDatapoints.ContainsKey(addressToCreate.Item1))
                {
                    UpdateDatapoint(details, createdDatapoints[addressToCreate.Item1],
                                    addressToCreate.Item4,
                                    addressToCreate.Item5, defaultValueInit,
                                    addressToCreate.Item6);
                }
                else
                {
                    // CreateDatapoint allocates a fresh id from usedIds; merged group addresses do
                    // not use an id.
                    KnxDatapoint createdDatapoint = CreateDatapoint(usedIds, addressToCreate.Item1,
                                                                    addressToCreate.Item2,
                                                                    addressToCreate.Item3,
                                                                    addressToCreate.Item4,
                                                                    addressToCreate.Item5,
                                                                    defaultValueInit,
                                                                    addressToCreate.Item6);

                    createdDatapoints
                        .Add(createdDatapoint
                                 .Name, createdDatapoint);
                }
            }

            // Returns the dictionary's values, one per distinct datapoint name.
            return createdDatapoints.Values;
        }

        /// <summary>
        /// Yields the id of the view whose index equals the read match's ReadIndex, then the id of
        /// the view whose index equals the write match's WriteIndex. Ids of 0 or less count as not
        /// found. Example: views (id 120, index 1) and (id 121, index 2) with read index 1 and
        /// write index 2 yield 120 and then 121.
        /// </summary>
        private IEnumerable<int> GetRefIds(IDatapointMatch readMatch, IDatapointMatch writeMatch, params IDatapointView[] datapointViews)
        {
            int readDatapointViewId = datapointViews.FirstOrDefault(dpv => dpv.Index.Equals(readMatch?.ReadIndex))?.Id ?? 0;
            if (readDatapointViewId > 0)
            {
                yield return readDatapointViewId;
            }

            int writeDatapointViewId = datapointViews.FirstOrDefault(dpv => dpv.Index.Equals(writeMatch?.WriteIndex))?.Id ?? 0;
            if (writeDatapointViewId > 0)
            {
                yield return writeDatapointViewId;
            }
        }

        /// <summary>
        /// Takes the next free id and stores a missing read or write address as 0. UpdateDatapoint
        /// treats 0 as "no address set yet".
        /// </summary>
        private KnxDatapoint CreateDatapoint(HashSet<int> usedIds, string name, string dataTypeKnx, string dataTypeKnxString, ushort? readGroupAddress, ushort? writeGroupAddress, string defaultValueInit, int[] refIds)
        {
            int datapointId = usedIds.Max() + 1;
            usedIds.Add(datapointId);

            return new KnxDatapoint
                   {
                       Id = datapointId,
                       Name = name,
                       DataTypeKnx = dataTypeKnx,
                       DataTypeKnxString = dataTypeKnxString,
                       ReadGroupAddress = readGroupAddress.GetValueOrDefault(),
                       WriteGroupAddress = writeGroupAddress.GetValueOrDefault(),
                       DefaultValueInit = defaultValueInit,
                       RefIds = refIds
                   };
        }

        /// <summary>
        /// Merges a further group address into an existing datapoint. A read address replaces the
        /// stored one, warning when one was already set, and also updates DefaultValueInit. The
        /// write address is used only when no read address is given. Reference ids not yet on the
        /// datapoint are appended.
        /// </summary>
        private void UpdateDatapoint(IResultDetails details, KnxDatapoint datapoint, ushort? read, ushort? write, string defaultValueInit, params int[] refIds)
        {
            if (read.HasValue)
            {
                // A stored address of 0 is the unset value from CreateDatapoint, so replacing it
                // does not warn.
                if (datapoint.ReadGroupAddress > 0)
                {
                    Log.Warn(TerminalProjectConverterResource.ResultDetailOverrideReadGroupAddress.Replace(ReplaceName, datapoint.Name ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceOld, datapoint.ReadGroupAddress.ToString()).Replace(ReplaceNew, read.ToString()));
                }

                datapoint.ReadGroupAddress = read.Value;
                datapoint.DefaultValueInit = defaultValueInit;
            }
            else if (write.HasValue)
            {
                if (datapoint.WriteGroupAddress > 0)
                {
                    Log.Warn(TerminalProjectConverterResource.ResultDetailOverrideWriteGroupAddress.Replace(ReplaceName, datapoint.Name ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceOld, datapoint.WriteGroupAddress.ToString()).Replace(ReplaceNew, write.ToString()));
                }

                datapoint.WriteGroupAddress = write.Value;
            }

            // Only ids not already on the datapoint are collected, so merging the same view ids
            // twice does not repeat them.
            IList<int> tmpRefIds = new List<int>();
            foreach (int refId in refIds)
            {
                if (!datapoint.RefIds.Contains(refId))
                {
                    tmpRefIds.Add(refId);
                }
            }

            if (tmpRefIds.Any())
            {
                // The existing ids stay first and new ones follow in the order given.
                datapoint.RefIds = datapoint.RefIds.Concat(tmpRefIds);
            }
        }

        /// <summary>
        /// A group address passes only with a non-blank datapoint type id in the digits.digits
        /// form. Otherwise a warning naming the address and its type id is added and the address is
        /// skipped.
        /// </summary>
        private bool CheckDptId(IResultDetails details, IGroupAddress groupAddress)
        {
            if (!string.IsNullOrWhiteSpace(groupAddress.DptId) && DptIdExpression.IsMatch(groupAddress.DptId))
            {
                return true;
            }

            details.AddWarn(TerminalProjectConverterResource.ResultDetailInvalidDpt.Replace(ReplaceName, groupAddress.AddressName ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceValue, groupAddress.DptId));
            return false;
        }

        private ushort? ConvertAddress(IResultDetails details, IGroupAddress groupAddress)
        {
            // All four conditions must hold: a non-blank datapoint type id, a non-null address,
            // the slash pattern, and a successful GroupAddressValue.TryParse. Any failure adds a
            // warning and gives null, so the datapoint gets no address in that direction.
            if (!string.IsNullOrWhiteSpace(groupAddress.DptId) && groupAddress.Address != null && GroupAddressExpression.IsMatch(groupAddress.Address) && GroupAddressValue.TryParse(groupAddress.Address, out var value))
            {
                return value.Address;
            }

            details.AddWarn(TerminalProjectConverterResource.ResultDetailInvalidGroupAddress.Replace(ReplaceName, groupAddress.AddressName ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceValue, groupAddress.Address));
            return null;
        }

        #endregion

        #region Convert to ITypedElement

        /// <summary>
        /// Wraps all floors in one building element. Its id is the next free id, computed before
        /// the floors are converted and added only afterwards; floor conversion does not allocate
        /// ids, so the number stays free. Because ConvertProject runs this before ConvertDevices,
        /// the building id comes before every device-side id.
        /// </summary>
        private IEnumerable<ITypedElement> ConvertTypedElements(int terminalVersion, IResultDetails details, HashSet<int> usedIds, IProject project)
        {
            int buildingId = usedIds.Max() + 1;

            // Floors and rooms keep the ids from the configuration; only the building gets a new
            // id.
            ITypedElement building = new TypedElement
            {
                Id = buildingId,
                IconId = DefaultBuildingIcon,
                Name = Sollemex.Resources.Resources.Building,
                LogicalName = LogicalNameDefaultMapping.GetLogicalName(EntityType.TypedElement, TypedElementSubTypeEnum.Building.ToString()) ??
                              Enum.GetName(typeof(TypedElementSubTypeEnum), TypedElementSubTypeEnum.Building),
                Type = TypedElementTypeEnum.Default,
                SubType = TypedElementSubTypeEnum.Building,
                UiType = UiTypeEnum.Folder,
                RefIds = new int[0],
                TypedElements = ConvertFloors(terminalVersion, details, project.Floors).ToArray()
            };

            usedIds.Add(buildingId);

            return new[] { building };
        }

        /// <summary>
        /// Yields converted floors in input order and leaves out floors that could not be
        /// converted.
        /// </summary>
        private IEnumerable<ITypedElement> ConvertFloors(int terminalVersion, IResultDetails details, IEnumerable<IFloor> floors)
        {
            foreach (IFloor floor in floors)
            {
                ITypedElement element = ConvertFloor(terminalVersion, details, floor);
                if (element != null)
                {
                    yield return element;
                }
            }
        }

        private ITypedElement ConvertFloor(int terminalVersion, IResultDetails details, IFloor floor)
        {
            // A floor without an id is reported as an error and dropped together with all of its
            // rooms, so those rooms do not appear in the tree.
            if (!floor.Id.HasValue)
            {
                details.AddError(TerminalProjectConverterResource.ResultDetailFloorsIdIsInvalid.Replace(ReplaceName, floor.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
            }

            return floor.Id.HasValue
                ? new TypedElement
                {
                    Id = floor.Id.Value,
                    IconId = DefaultFloorIcon,
                    Name = floor.Name,
                    LogicalName = LogicalNameDefaultMapping.GetLogicalName(EntityType.TypedElement, TypedElementSubTypeEnum.Floor.ToString()) ??
                                  Enum.GetName(typeof(TypedElementSubTypeEnum), TypedElementSubTypeEnum.Floor),
                    Type = TypedElementTypeEnum.Default,
                    SubType = TypedElementSubTypeEnum.Floor,
                    UiType = UiTypeEnum.DeviceOnly,
                    RefIds = new int[0],
                    TypedElements = ConvertRooms(terminalVersion, details, floor.Rooms).ToArray()
                }
                : null;
        }

        /// <summary>
        /// Yields converted rooms in input order and leaves out rooms without an id.
        /// </summary>
        private IEnumerable<ITypedElement> ConvertRooms(int terminalVersion, IResultDetails details, IEnumerable<IRoom> rooms)
        {
            foreach (IRoom room in rooms)
            {
                ITypedElement element = ConvertRoom(terminalVersion, details, room);
                if (element != null)
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// A missing room id is an error and drops the room. A missing room type is only logged,
        /// and DefaultRoomType is used for the lookup. Icon, type, subtype and UI type come from
        /// the mapping service's room match, and a blank name becomes "Room".
        /// </summary>
        private ITypedElement ConvertRoom(int terminalVersion, IResultDetails details, IRoom room)
        {
            if (!room.Id.HasValue)
            {
                details.AddError(TerminalProjectConverterResource.ResultDetailRoomsIdIsInvalid.Replace(ReplaceName, room.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
                return null;
            }

            if (!room.TypeId.HasValue)
            {
                Log.Warn(TerminalProjectConverterResource.ResultDetailRoomsTypeIsInvalid.Replace(ReplaceName, room.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
            }

            IRoomMatch roomMatch = terminalMappingService.GetMatchingRoom(terminalVersion, room.TypeId ?? DefaultRoomType);

            return new TypedElement
            {
                Id = room.Id.Value,
                IconId = roomMatch.IconId,
                Name = string.IsNullOrWhiteSpace(room.Name) ? "Room" : room.Name,
                LogicalName = LogicalNameDefaultMapping.GetLogicalName(EntityType.TypedElement, TypedElementSubTypeEnum.Room.ToString()) ??
                              Enum.GetName(typeof(TypedElementSubTypeEnum), TypedElementSubTypeEnum.Room),
                Type = roomMatch.Type,
                SubType = roomMatch.SubType,
                UiType = roomMatch.UiType,
                RefIds = new int[0],
                TypedElements = new ITypedElement[0]
            };
        }

        #endregion

        /// <summary>
        /// All four dependencies are stored as given and used later by CreateModel and the private
        /// converters.
        /// </summary>
        public TerminalFactory(IIndex<int, IConfigurationParser> configurationParsers, ITerminalMappingService terminalMappingService, ILocalDevicePackageCollection localDevicePackageCollection, IObvobexConfigurationValidator obvobexConfigurationValidator)
        {
            this.configurationParsers = configurationParsers;
            this.terminalMappingService = terminalMappingService;
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.obvobexConfigurationValidator = obvobexConfigurationValidator;
        }

        /// <summary>
        /// The result depends on the collected details: any error means Failed with no content,
        /// warnings alone mean PartialSuccess, and none means Success. Errors from unreadable
        /// content or duplicate ids also give Failed, even if projects were converted. Any
        /// exception thrown during parsing or conversion gives Failed with the exception's message
        /// and no details.
        /// </summary>
        public IConversionResult CreateModel(Stream stream)
        {
            try
            {
                ResultDetails details = new ResultDetails();

                Contracts.ProjectCreation.IProject[] project = null;
                if (TryReadContent(details, stream, out XElement content))
                {
                    // Key 1 selects the parser from the injected index; the parsed configuration
                    // feeds every later step.
                    IConfiguration configuration = configurationParsers[1].Parse(content);

                    // Collecting the ids before any conversion means each id allocated later is
                    // larger than every id already in the file.
                    HashSet<int> usedIds = EvaluateUsedIds(details, configuration);

                    CheckConfigurationHeader(details, configuration.Header);

                    // ToArray forces the lazy ConvertProjects, so all errors and warnings are in
                    // the details before the result type is chosen below.
                    project = ConvertProjects(details, usedIds, configuration).ToArray();

                    if(!project.Any())
                    {
                        details.AddError(TerminalProjectConverterResource.ResultDetailNoValidProject);
                    }
                }

                // Content is left out of the failed result even when some projects were converted.
                if(details.Errors.Any())
                {
                    return new ConversionResult
                    {
                        Result = ConversionResultEnum.Failed,
                        Header = TerminalProjectConverterResource.ResultHeaderFailed,
                        Message = TerminalProjectConverterResource.ResultMessageSeeDetails,
                        Details = details
                    };
                }
                else if (details.Warnings.Any())
                {
                    return new ConversionResult
                           {
                               Result = ConversionResultEnum.PartialSuccess,
                               Header = TerminalProjectConverterResource.ResultHeaderPartialSuccess,
                               Message = TerminalProjectConverterResource.ResultMessageSeeDetails,
                               Details = details,
                               Content = project
                           };
                }

                return new ConversionResult
                       {
                           Result = ConversionResultEnum.Success,
                           Header = TerminalProjectConverterResource.ResultHeaderSuccess,
                           Message = TerminalProjectConverterResource.ResultMessageNoDetails,
                           Details = details,
                           Content = project
                       };
            }
            catch (Exception exception)
            {
                return new ConversionResult
                       {
                           Result = ConversionResultEnum.Failed,
                           Header = TerminalProjectConverterResource.ResultHeaderFailed,
                           Message = exception.Message
                       };
            }
        }

        /// <summary>
        /// Records file version, creation time, hash, terminal version and instance as info
        /// entries. A missing header or missing part gives the unknown placeholder, so this step
        /// never adds errors or warnings.
        /// </summary>
        private void CheckConfigurationHeader(ResultDetails details, IHeader configurationHeader)
        {
            details.AddInfo(TerminalProjectConverterResource.ResultDetailFileVersion.Replace(ReplaceVersion, configurationHeader?.File?.Version ?? TerminalProjectConverterResource.PlaceholderUnknown));
            details.AddInfo(TerminalProjectConverterResource.ResultDetailFileCreation.Replace(ReplaceDate, configurationHeader?.File?.Created.ToString() ?? TerminalProjectConverterResource.PlaceholderUnknown));
            details.AddInfo(TerminalProjectConverterResource.ResultDetailFileHash.Replace(ReplaceValue, configurationHeader?.File?.Hash ?? TerminalProjectConverterResource.PlaceholderUnknown));
            details.AddInfo(TerminalProjectConverterResource.ResultDetailTerminalVersion.Replace(ReplaceVersion, configurationHeader?.Terminal?.Version ?? TerminalProjectConverterResource.PlaceholderUnknown));
            details.AddInfo(TerminalProjectConverterResource.ResultDetailTerminalInstance.Replace(ReplaceName, configurationHeader?.Terminal?.Instance ?? TerminalProjectConverterResource.PlaceholderUnknown));
        }

        /// <summary>
        /// Returns true only when the stream parses as XML and the root's local name is
        /// "configuration". Any exception, including one from setting Position on a stream that
        /// cannot seek, is logged at debug level. Every failure adds the same generic error and
        /// returns a null element.
        /// </summary>
        private bool TryReadContent(IResultDetails details, Stream stream, out XElement content)
        {
            try
            {
                // Go to the explicit start of the stream
                stream.Position = 0;

                // XElement.Load reads the whole stream into memory before the root name is
                // checked.
                XElement doc = XElement.Load(stream);
                if (doc.Name.LocalName.Equals(RootNodeName))
                {
                    content = doc;
                    return true;
                }
            }
            catch (Exception failure)
            {
                Log.Debug(failure);
                // Nothing to do... Only quit and notify user
            }

            details.AddError(TerminalProjectConverterResource.ThrownErrorMessage);
            content = null;
            return false;
        }

        /// <summary>
        /// Converts projects lazily in configuration order and leaves out those ConvertProject
        /// rejects. A null project list gives no projects, which CreateModel then reports as an
        /// error.
        /// </summary>
        private IEnumerable<Contracts.ProjectCreation.IProject> ConvertProjects(IResultDetails details, HashSet<int> usedIds, IConfiguration configuration)
        {
            foreach(IProject project in configuration.Projects ?? new IProject[0])
            {
                // The terminal version comes from the shared file header, so every project in the
                // file gets the same version. A missing version gives an empty string and so
                // version 0.
                Version terminalVersion = GetTerminalVersion(configuration.Header?.File?.Version ?? string.Empty);

                Contracts.ProjectCreation.IProject convertedProject = ConvertProject(details, usedIds, project, terminalVersion?.Major ?? 0);

                if (convertedProject != null)
                {
                    yield return convertedProject;
                }
            }
        }

        private Version GetTerminalVersion(string fileVersion)
        {
            // The Major version is the terminal version
            Match matchedVersion = FileVersionExpression.Match(fileVersion);
            if (matchedVersion.Success)
            {
                return Version.Parse(matchedVersion.Value);
            }

            Log.Error(fileVersion + " is not a well formed version string.");
            return null;
        }

        /// <summary>
        /// Rejects the project with an error if it has no id, is not KNX, has terminal version 0,
        /// or its version has no mapping, in that order. Settings, typed elements and devices are
        /// then built in that order. The order matters because the building id must be allocated
        /// before the device and its functions, views, channel and datapoints take later ids.
        /// </summary>
        private Contracts.ProjectCreation.IProject ConvertProject(IResultDetails details, HashSet<int> usedIds, IProject project, int terminalVersion)
        {
            if (!project.Id.HasValue)
            {
                details.AddError(TerminalProjectConverterResource.ResultDetailProjectHasNoId.Replace(ReplaceName, project.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
                return null;
            }

            if (project.SystemId != SystemIdEnum.Knx)
            {
                details.AddError(TerminalProjectConverterResource.ResultDetailProjectsSystemIsInvalid.Replace(ReplaceName, project.Name ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceId, project.SystemId?.ToString() ?? TerminalProjectConverterResource.PlaceholderUnknown));
                return null;
            }

            if (terminalVersion == 0)
            {
                details.AddError(TerminalProjectConverterResource.ResultDetailProjectsTerminalVersionIsInvalid.Replace(ReplaceName, project.Name ?? TerminalProjectConverterResource.PlaceholderUnknown));
                return null;
            }

            if (!terminalMappingService.ValidateMapping(terminalVersion))
            {
                details.AddError(TerminalProjectConverterResource.ResultDetailProjectsTerminalVersionIsUnsupported.Replace(ReplaceName, project.Name ?? TerminalProjectConverterResource.PlaceholderUnknown).Replace(ReplaceVersion, terminalVersion.ToString()));
                return null;
            }

            return new ProjectCreation.Models.Project
            {
                Settings = ConvertSettings(details, usedIds, project),

                TypedElements = ConvertTypedElements(terminalVersion, details, usedIds, project).ToArray(),

                Devices = ConvertDevices(terminalVersion, details, usedIds, project).ToArray()
            };
        }

        /// <summary>
        /// The name is the project name, else the description, else the default new-project text;
        /// only the visualization setting is turned on.
        /// </summary>
        private IProjectSettings ConvertSettings(IResultDetails details, HashSet<int> usedIds, IProject project)
        {
            return new ProjectSettings
            {
                Name = project.Name ?? project.Description ?? Sollemex.Resources.Resources.DefaultTextNewProject,
                AlarmSystemSettings = false,
                DoorCommunicationSettings = false,
                LogicEditorSettings = false,
                TimerSettings = false,
                ScenesSettings = false,
                VisualizationSettings = true
            };
        }

        /// <summary>
        /// Walks projects, floors, rooms, functions and room locations, treating null collections
        /// as empty, and records every id. A missing id counts as 0, so two items without an id
        /// produce a duplicate error for 0. Every project adds at least one entry, so the set is
        /// never empty when a project is converted.
        /// </summary>
        private HashSet<int> EvaluateUsedIds(IResultDetails details, IConfiguration configuration)
        {
            HashSet<int> usedIds = new HashSet<int>();

            foreach (IProject project in configuration.Projects ?? new IProject[0])
            {
                EvaluateUsedId(details, usedIds, project.Id.GetValueOrDefault(), project.Name);

                foreach (IFloor floor in project.Floors ?? new IFloor[0])
                {
                    EvaluateUsedId(details, usedIds, floor.Id.GetValueOrDefault(), floor.Name);

                    foreach (IRoom room in floor.Rooms ?? new IRoom[0])
                    {
                        EvaluateUsedId(details, usedIds, room.Id.GetValueOrDefault(), room.Name);

                        foreach (IFunction function in room.Functions ?? new IFunction[0])
                        {
                            EvaluateUsedId(details, usedIds, function.Id.GetValueOrDefault(), function.Name);
                        }

                        foreach (IProjectLocation location in room.Locations ?? new IProjectLocation[0])
                        {
                            EvaluateUsedId(details, usedIds, location.Id.GetValueOrDefault(), location.Name);
                        }
                    }
                }
            }

            return usedIds;
        }

        /// <summary>
        /// HashSet.Add returns false when the id is already present; each repeat adds one error
        /// naming the id and the later item's name.
        /// </summary>
        private void EvaluateUsedId(IResultDetails details, HashSet<int> usedIds, int usedId, string name)
        {
            if (!usedIds.Add(usedId))
            {
                details.AddError(TerminalProjectConverterResource.ResultDetailMultipleUseOfIdentifier
                    .Replace(ReplaceId, usedId.ToString())
                    .Replace(ReplaceName, name));
            }
        }
    }
}
