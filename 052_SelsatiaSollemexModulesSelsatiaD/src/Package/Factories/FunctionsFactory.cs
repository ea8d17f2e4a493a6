/*
 * Turns raw function descriptions into function models for each device key. Create first builds a
 * group-to-group-name table from every raw function, then runs ResolveFunctions once per device
 * channel list, building one function model per distinct function URN. Each function's parameter
 * sets and generic parameters are built once, and every channel gets its own clones, which
 * channel-level raw data then updates through the injected factories. A channel is created only
 * when its URN appears in the package's channel definitions, and it takes device settings from a
 * device channel with the same key. Once a function is built, its channels get a back-reference to
 * it and, if they have none, a full name.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using log4net;
using FunctionModel = Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawFunctionsModel.Function;
using ChannelModel = Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawFunctionsModel.Channel;
#endregion

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    #region ================== FunctionsFactory ==================
    public class FunctionsFactory : IFunctionsFactory
    {
        #region BS Object ----------------------------------------
        /// <summary>
        /// Builds generic parameter models from raw parameters, and later updates cloned ones with
        /// channel-level values.
        /// </summary>
        private readonly IParameterFactory parameterFactory;
        /// <summary>
        /// Builds a function's parameter sets once, and later updates each channel's clone of them.
        /// </summary>
        private readonly IParameterSetsFactory paramreterSetsFactory;

        public FunctionsFactory(IParameterFactory parameterFactory,
            IParameterSetsFactory paramreterSetsFactory)
        {
            this.parameterFactory = parameterFactory;
            this.paramreterSetsFactory = paramreterSetsFactory;
        }
        #endregion
        #region public functions ---------------------------------
        public IDictionary<string, IEnumerable<IPackageFunctionModel>> Create(string packageId,
            IEnumerable<RawFunctionsModel> functionsRawModels,
            PackageDefinitionsModel definitions,
            IDictionary<string, IEnumerable<IPackageChannelModel>> devicesChannels)
        {
            // Materialised once because the raw models are enumerated again for the group table
            // and for every device.
            var functionsModelsArray = functionsRawModels.ToArray();
            // The group table spans all raw functions, so a channel can get a group name that was
            // declared on a channel of another function.
            var functionGroups = ResolveFunctionGroups(functionsModelsArray);

            var deviceFunctions = new Dictionary<string, IEnumerable<IPackageFunctionModel>>();
            // Each device gets its own newly built function and channel objects, so
            // device-specific settings on one device's channels never show up on another's.
            foreach (var deviceChannel in devicesChannels)
            {
                deviceFunctions.Add(deviceChannel.Key, ResolveFunctions(packageId, functionsModelsArray, 
                                                                        definitions.Channels, deviceChannel.Value, functionGroups));
            }

            return deviceFunctions;
        }

        private IEnumerable<IPackageFunctionModel> ResolveFunctions(string packageId, IEnumerable<RawFunctionsModel> functionsRawModels,
                                                                    IEnumerable<IChannelDefinition> definitionChannels, 
                                                                    IEnumerable<IPackageChannelModel> deviceChannels,
                                                                    IDictionary<string, string> functionGroups)
        {
            // Null channel lists become empty arrays. With no definitions, no function channel
            // passes the URN filter in ResolveChannels, so every function ends up with an empty
            // channel dictionary.
            var definitionChannelList = definitionChannels != null  ? definitionChannels.ToArray() : null;
            var defaultDefinitionChannels = definitionChannelList ?? new IChannelDefinition[0];

            var deviceChannelList = deviceChannels != null ? deviceChannels.ToArray() : null;
            var defaultDeviceChannels = deviceChannelList ?? new IPackageChannelModel[0];

            IDictionary<string, IPackageFunctionModel> functions = new Dictionary<string, IPackageFunctionModel>();

            foreach (var functionsRawModel in functionsRawModels)
            {
                foreach (var functionRawModel in functionsRawModel.Functions)
                {
                    // The first raw function with a given URN wins, and later ones with the same
                    // URN are skipped, even when they come from other raw models.
                    if (!functions.ContainsKey(functionRawModel.Urn))
                    {
                        // A function without parameter sets still gets a sets model, built from an
                        // empty array.
                        var functionParameterSets = paramreterSetsFactory.Create(functionRawModel.ParameterSets?.ToArray() ?? new IRawParameterSet[0]);
                        var functionGenericParameters = CreateGenericParameters(functionRawModel);

                        var functionChannels = ResolveChannels(packageId, functionRawModel, 
                                                               defaultDefinitionChannels, defaultDeviceChannels, 
                                                               functionParameterSets, functionGenericParameters, functionGroups);

                        // A missing SupportsTimer defaults to true and a missing DefaultIcon to
                        // "1". The logical name template adds a placeholder to the name, so
                        // "Light" becomes "Light-{0}".
                        var newFucntion = new PackageFunctionModel
                        {
                            PackageId = packageId,
                            TypeUrn = functionRawModel.Urn,
                            LogicalNameTemplate = functionRawModel.Name + "-{0}",
                            Name = functionRawModel.Name,
                            Trade = functionRawModel.Trade,
                            SupportsTimer = functionRawModel.SupportsTimer ?? true,
                            DefaultIcon = functionRawModel.DefaultIcon?.ToString(CultureInfo.InvariantCulture) ?? "1",
                            ChannelDictionary = functionChannels,
                            ParameterDictionary = functionGenericParameters,
                            ParameterSets = functionParameterSets
                        };
                        functions.Add(functionRawModel.Urn, newFucntion);
                        
                        // Runs after the function object exists, because each channel needs the
                        // function as its parent and the function's Name for its fallback full
                        // name.
                        UpdateFunctionChannelFullName(newFucntion);
                    }
                }
            }

            return functions.Values;
        }
        #endregion

        #region private Methods ----------------------------------
        /// <summary>
        /// Builds one parameter model per raw parameter, with null as the factory's second
        /// argument. Results with a blank Id are dropped, and for a repeated Id only the first is
        /// kept.
        /// </summary>
        private IDictionary<string, IPackageParameterModelBase> CreateGenericParameters(FunctionModel function)
        {
            IDictionary<string, IPackageParameterModelBase> modelParameters = new Dictionary<string, IPackageParameterModelBase>();

            foreach (var functionParameterRawBase in function.Parameters)
            {
                var parameterPackageModelBase = parameterFactory.Create(functionParameterRawBase, null);

                if (!string.IsNullOrWhiteSpace(parameterPackageModelBase.Id) && !modelParameters.ContainsKey(parameterPackageModelBase.Id))
                    modelParameters.Add(parameterPackageModelBase.Id, parameterPackageModelBase);
            }

            return modelParameters;
        }

        private IDictionary<string, IPackageChannelModel> ResolveChannels(string packageId, FunctionModel function,
                                                                          IChannelDefinition[] channelDefinitions,
                                                                          IPackageChannelModel[] deviceChannelList,
                                                                          IPackageParameterSetsModel functionParameterSets,
                                                                          IDictionary<string, IPackageParameterModelBase> functionGenericParameters,
                                                                          IDictionary<string, string> functionGroups)
        {
            var modelChannels = new Dictionary<string, IPackageChannelModel>();

            foreach (var functionChannel in function.Channels)
            {
                int index = 1;
                // The channel key is the Id, or the URN when there is no Id, so two channels that
                // share a URN but have different Ids are both kept.
                var channelKey = functionChannel.Id ?? functionChannel.Urn;
                // Skips a key that was already added and any channel whose URN has no definition.
                // Because of the Any check, FirstOrDefault below always finds a base channel.
                if (!modelChannels.ContainsKey(channelKey) && channelDefinitions.Any(ch => ch.Urn == functionChannel.Urn))
                {
                    var baseChannel = channelDefinitions.FirstOrDefault(ch => ch.Urn.Equals(functionChannel.Urn));

                    // The device channel is matched by channel key, not URN, and only among
                    // function-channel models. If none matches, null is passed and
                    // ResolveFunctionChannel uses its defaults.
                    IPackageFunctionChannelModel channel = ResolveFunctionChannel(packageId, index++, baseChannel, functionChannel, 
                                                                                  deviceChannelList.OfType<IPackageFunctionChannelModel>()
                                                                                                   .FirstOrDefault(channelModel => channelModel.Id.Equals(channelKey)), 
                                                                                  functionParameterSets, functionGenericParameters, functionGroups);

                    if (channel != null)
                        modelChannels.Add(channelKey, channel);
                    else
                        Log.Debug($"Failed to add '{channelKey}'.");
                }

            }

            return modelChannels;
        }
        /// <summary>
        /// updates the FullName from function.Name when chanel.FullName is empty
        /// updates the ParentFunctionModel for every channel
        /// </summary>
        /// <param name="packageFunction"></param>
        private void UpdateFunctionChannelFullName(IPackageFunctionModel packageFunction)
        {
            // FullName is set from the raw channel's name earlier, so this fallback applies only
            // to channels whose raw entry had no name.
            var channelDictonary = packageFunction.ChannelDictionary;
            // With several channels the function name is added to each channel name, so channel
            // "Up" in function "Blind" becomes "Up (Blind)". A single channel just takes the
            // function name.
            if (channelDictonary.Count > 1)
            {
                foreach (var functionChannelModel in channelDictonary.Values)
                {
                    if (functionChannelModel is PackageFunctionModel.Channel functionChannel)
                    {
                        functionChannel.ParentFunctionModel = packageFunction;
                        if (string.IsNullOrEmpty(functionChannel.FullName))
                            functionChannel.FullName = functionChannelModel.Name + " (" + packageFunction.Name + ")";
                    }
                }
            }
            else
            {
                // For an empty dictionary, FirstOrDefault returns a default pair with a null
                // Value, so the type check fails and nothing is changed.
                if (channelDictonary.FirstOrDefault().Value is PackageFunctionModel.Channel functionChannel)
                {
                    functionChannel.ParentFunctionModel = packageFunction;
                    if (string.IsNullOrEmpty(functionChannel.FullName))
                        functionChannel.FullName = packageFunction.Name ?? "";
                }
            }
        }
        /// <summary>
        /// Creates a dictionary with group as key and groupName as value
        /// </summary>
        /// <param name="functionModels"></param>
        /// <returns></returns>
        private IDictionary<string, string> ResolveFunctionGroups(params RawFunctionsModel[] functionModels)
        {
            var functionGroups = new Dictionary<string, string>();
            foreach (var functionModel in functionModels.SelectMany(function => function.Functions))
            {
                foreach (var channel in functionModel.Channels)
                {
                    // The first channel with both a non-blank Group and GroupName sets that
                    // group's name. Later channels with a different name for the same group are
                    // ignored.
                    if(!string.IsNullOrWhiteSpace(channel.Group) && !string.IsNullOrWhiteSpace(channel.GroupName) && !functionGroups.ContainsKey(channel.Group))
                        functionGroups.Add(channel.Group, channel.GroupName);
                }
            }
            return functionGroups;
        }
        private IPackageFunctionChannelModel ResolveFunctionChannel(string packageId, int index,
                                                                    IChannelDefinition baseChannel, ChannelModel functionChannel,
                                                                    IPackageChannelModel deviceChannel,
                                                                    IPackageParameterSetsModel functionParameterSets,
                                                                    IDictionary<string, IPackageParameterModelBase> functionGenericParameters,
                                                                    IDictionary<string, string> functionGroups)
        {
            // Name and logical name template come from the definition, while the rest comes from
            // the raw channel. Device-channel values fall back to defaults when there is no device
            // channel: Enabled and Visible become true, and the strings become empty.
            var newFunctionChannel = new PackageFunctionModel.Channel()
            {
                Index = index,
                PackageId = packageId,
                LogicalNameTemplate = baseChannel.Name + "-{0}",
                Name = baseChannel.Name,
                FullName = functionChannel.Name,
                TypeUrn = functionChannel.Urn,
                DefaultIcon = functionChannel.DefaultIcon != null  ? (int?)Convert.ToInt32(functionChannel.DefaultIcon) : null,
                Trade = functionChannel.Trade,
                DataPoints = ResolveFunctionChannelDataPoint(baseChannel.DataPoints.Cast<PackageDefinitionsModel.ChannelDataPoint>()),
                ObvobexHint = deviceChannel?.ObvobexHint,
                FieldHandlerName = deviceChannel?.FieldHandlerName ?? string.Empty,
                Enabled = deviceChannel?.Enabled ?? true,
                Visible = deviceChannel?.Visible ?? true,
                FieldType = deviceChannel?.FieldType ?? string.Empty,
                SortIndex = functionChannel.SortIndex ?? deviceChannel?.SortIndex ?? string.Empty,
                AssignmentType = functionChannel.DataAssignment.GetValueOrDefault(),
                AssignmentHeader = functionChannel.AssignmentHeader  ?? string.Empty,
                UserRestricted = functionChannel.UserRestricted ?? true,
                Context = functionChannel.Context.GetValueOrDefault(),
                Id =  functionChannel.Id ?? functionChannel.Urn,
                SupportedChannels = functionChannel.SupportedChannels,
                ParameterSets = ResolveParameterSets(functionParameterSets, functionChannel.FunctionParameterSets),
                ParameterDictionary = ResolveParameters(functionGenericParameters, functionChannel.FunctionParameters),
                Group = functionChannel.Group,
                GroupName = functionChannel.Group == null ? null 
                                              : functionGroups.ContainsKey(functionChannel.Group) ? functionGroups[functionChannel.Group]
                                                                                                  : functionChannel.Group,
            };

            return newFunctionChannel;
        }

        private IEnumerable<IPackageDataPointModel> ResolveFunctionChannelDataPoint(IEnumerable<PackageDefinitionsModel.ChannelDataPoint> dataPoints)
        {
            // Select is lazy, so the data-point objects are created again each time the returned
            // sequence is enumerated. EventAlways needs the exact lowercase "always". Eventing,
            // Read and Write are true for "M" or "O" in either case, so Event "o" gives Eventing
            // true and EventAlways false. Mandatory needs "M".
            return dataPoints.Select(dp => new Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.PackageChannelModel.DataPoint
            {
                Index = dp.Index,
                Name = dp.Name,
                TypeUrn = dp.Urn,
                Description = dp.Description,
                ValueEvent = dp.Event,
                EventAlways = !string.IsNullOrWhiteSpace(dp.Event) && dp.Event == "always",
                Eventing = !string.IsNullOrWhiteSpace(dp.Event) && (dp.Event.ToUpper() == "M" || dp.Event.ToUpper() == "O"),
                Read = !string.IsNullOrWhiteSpace(dp.Read) && (dp.Read.ToUpper() == "M" || dp.Read.ToUpper() == "O"),
                Write = !string.IsNullOrWhiteSpace(dp.Write) && (dp.Write.ToUpper() == "M" || dp.Write.ToUpper() == "O"),
                Subtype = dp.Subtype,
                Value = dp.Value,
                DefaultValueInit = string.Empty,
                DefaultValue = string.Empty,
                ObvobexHint = null,
                Enabled = true,
                Visible = true,
                CachedValueTimeout = 0,
                Mandatory = !string.IsNullOrWhiteSpace(dp.Mandatory) && dp.Mandatory.ToUpper() == "M",
                LogicalNameTemplate = dp.Name
            });
        }

        private IPackageParameterSetsModel ResolveParameterSets(IPackageParameterSetsModel functionParameterSets, IEnumerable<IRawParameterSet> channelParameterSets)
        {
            // The function-level sets are cloned so that updating one channel's sets changes
            // neither the function's sets nor other channels' sets. A null channel input updates
            // the clone with an empty array.
            if(functionParameterSets.Clone() is IPackageParameterSetsModel clone)
            {
                paramreterSetsFactory.Update(clone, channelParameterSets?.ToArray() ?? new IRawParameterSet[0]);
                return clone;
            }
            Log.Debug("Failed to create clone from ParameterSetsModel.");
            // When the clone is not a parameter-sets model, the channel gets null parameter sets.
            return null;
        }

        /// <summary>
        /// Builds the channel's parameters by cloning every function-level parameter, dropping any
        /// whose clone is not a parameter model. Channel-level raw parameters then update only the
        /// clones with a matching Id. Ids unknown at function level are ignored, so a channel
        /// cannot add new parameters.
        /// </summary>
        private IDictionary<string, IPackageParameterModelBase> ResolveParameters(IDictionary<string, IPackageParameterModelBase> functionGenericParameters, IEnumerable<IRawParameterModelBase> channelGenericParameters)
        {
            IDictionary<string, IPackageParameterModelBase> parameters = new Dictionary<string, IPackageParameterModelBase>();

            foreach (var functionGenericParameter  in functionGenericParameters)
            {
                if(functionGenericParameter.Value.Clone() is IPackageParameterModelBase param)
                    parameters.Add(functionGenericParameter.Key, param);
            }

            var channelParameters = channelGenericParameters?.ToArray();
            if (channelParameters != null)
            {
                foreach (var channelGenericParameter in channelParameters)
                {
                    parameters.TryGetValue(channelGenericParameter.Id, out var functionGenericParam);
                    if (functionGenericParam != null)
                    {
                        // The update goes to the clone, so the function's own parameter stays
                        // unchanged.
                        parameterFactory.Update(functionGenericParam, channelGenericParameter);
                    }
                }
            }

            return parameters;
        }
        #endregion

        #region private fields --------------------------------
        /// <summary>
        /// A single static logger, shared by all instances, for the debug messages about skipped
        /// channels and failed clones.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FunctionsFactory));
        #endregion
    }
    #endregion
}
