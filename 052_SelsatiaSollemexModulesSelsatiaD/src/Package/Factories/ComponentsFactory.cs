/*
 * Turns raw per-system-type component lists and package definitions into package component models,
 * grouped by device name. Create filters the raw entries by each device's system type and splits
 * them into standalone and other entries. ResolveComponents builds one model for each standalone
 * URN that the definitions contain. The other entries are used only to look up order, category and
 * sort prefix for matching sub-components. ResolveComponent fans out into the channel, data point,
 * parameter, channel reference, sub-component and restriction resolvers, and most of them key
 * their results through ResolveDefinitionObjects, which keeps the first entry per key. The only
 * state shared across calls is the three injected collaborators and the static logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;

// ReSharper disable PossibleMultipleEnumeration.

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    /// <summary>
    /// Every instance field is assigned once in the constructor. Each call to Create builds fresh
    /// dictionaries, so no results are carried over between calls.
    /// </summary>
    public class ComponentsFactory : IComponentsFactory
    {
        /// <summary>
        /// Fallback sort prefix. It is used when a standalone raw component, or the additional raw
        /// component that matches a sub-component, has no SortPrefix of its own.
        /// </summary>
        private const string DefaultSortPrefix = "ZZ";
        /// <summary>
        /// Logger shared by all instances. It records a warning for a standalone URN that is
        /// missing from the definitions and an error for a component without a usable order.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ComponentsFactory));
        /// <summary>
        /// Used only by ResolveChannelRef, which turns a reference's dependency parameter and
        /// condition into its Dependencies.
        /// </summary>
        private readonly IParameterDependenciesFactory parameterDependenciesFactory;
        /// <summary>
        /// Supplies DefaultComponentEstimation, read as seconds, for top-level components without
        /// ConfEstMilliSec. Sub-components and channels fall back to TimeSpan.Zero instead.
        /// </summary>
        private readonly IComponentEstimationSettings componentEstimationSettings;
        /// <summary>
        /// Converts raw order models. For top-level components it is called only when a raw order
        /// exists. For sub-components it is called even when no matching additional component or
        /// order exists, so it then receives null.
        /// </summary>
        private readonly IComponentOrderFactory componentOrderFactory;

        /// <summary>
        ///     ComponentsFactory.
        /// </summary>
        /// <param name="parameterDependenciesFactory"></param>
        /// <param name="estimationSettings"></param>
        /// <param name="componentOrderFactory"></param>
        public ComponentsFactory(IParameterDependenciesFactory parameterDependenciesFactory,
            IComponentEstimationSettings estimationSettings, IComponentOrderFactory componentOrderFactory)
        {
            this.componentEstimationSettings = estimationSettings;
            this.parameterDependenciesFactory = parameterDependenciesFactory;
            this.componentOrderFactory = componentOrderFactory;
        }

        /// <summary>
        ///     <see cref="IComponentsFactory" />.
        /// </summary>
        public IEnumerable<KeyValuePair<string, IEnumerable<IPackageComponentModel>>> Create(string packageId,
            IEnumerable<RawComponentsModel> rawComponentsModels, RawDeviceDefinitionModel rawDeviceModel,
            PackageDefinitionsModel definitions)
        {
            // Materialized once because the array is filtered again for every device in the loop
            // below.
            var rawDevComponentsModelsArray = rawComponentsModels.ToArray();
            IDictionary<string, IEnumerable<IPackageComponentModel>> devComponents =
                new Dictionary<string, IEnumerable<IPackageComponentModel>>();
            // One pass per device. Each pass resolves components independently, so two devices
            // with the same system type both get their own, separately built models.
            foreach (var device in rawDeviceModel.Devices)
            {
                // All raw component models whose SystemType equals the device's are merged with
                // SelectMany. For example, two raw models of the device's type with 3 components
                // each give 6 entries.
                var filteredRawComponentsModels = rawDevComponentsModelsArray.Where(
                    components => components.SystemType.Equals(device.SystemType)).SelectMany(
                    components => components.Components).ToArray();
                // Standalone is a nullable flag, and only an explicit true counts. These entries
                // become top-level components.
                var standaloneComponents = filteredRawComponentsModels.Where(component =>
                    component.Standalone == true
                ).ToArray();
                // Entries with Standalone false or null land here. They never become top-level
                // components and only feed the sub-component lookups in ResolveSubComponent.
                var additionalComponents = filteredRawComponentsModels.Where(component =>
                    !(component.Standalone == true)
                ).ToArray();
                // Only the Values of the URN-keyed dictionary are kept. Each standalone URN
                // therefore contributes at most one model per device.
                IEnumerable<IPackageComponentModel> components = ResolveComponents(packageId, standaloneComponents,
                    additionalComponents, definitions, device.SystemType).Values;

                // A device name seen for the first time gets its own entry. Later devices with the
                // same name are appended rather than replacing it. For example, devices "A" of
                // type X and "A" of type Y give one entry holding the X components followed by the
                // Y components.
                if (!devComponents.ContainsKey(device.Name))
                {
                    devComponents.Add(device.Name, components);
                }
                else
                {
                    // ToList forces the concatenation immediately, so the stored value is a
                    // materialized list instead of a deferred Concat chain.
                    devComponents[device.Name] = devComponents[device.Name].Concat(components).ToList();
                }
            }

            return devComponents;
        }

        /// <summary>
        ///     Resolves package component from raw definitions.
        /// </summary>
        /// <param name="packageId">Package ID.</param>
        /// <param name="standaloneComponents">Standalone components.</param>
        /// <param name="additionalComponents">Additional components.</param>
        /// <param name="definitions">Package Definitions.</param>
        /// <param name="systemType">System Type</param>
        /// <returns>Package component models grouped by their URN.</returns>
        private IDictionary<string, IPackageComponentModel> ResolveComponents(string packageId,
            IEnumerable<RawComponentsModel.RawComponentModel> standaloneComponents,
            IEnumerable<RawComponentsModel.RawComponentModel> additionalComponents, PackageDefinitionsModel definitions,
            SystemTypeEnum systemType)
        {
            // Searched linearly for every standalone component. When several definitions share a
            // TypeUrn, the first one wins.
            var rawComponentDefinitions = definitions.Components.ToArray();
            // Materialized once and handed to every ResolveComponent call, which passes it on to
            // the sub-component resolution.
            var additionalRawComponents = additionalComponents.ToArray();
            IDictionary<string, IPackageComponentModel> components = new Dictionary<string, IPackageComponentModel>();
            foreach (var rawComponentModel in standaloneComponents)
            {
                // A repeated standalone URN is skipped without logging, so only the first raw
                // entry for a URN shapes the model. The key must not be null, because
                // Dictionary.ContainsKey throws ArgumentNullException for a null key.
                if (!components.ContainsKey(rawComponentModel.Urn))
                {
                    // Matches the raw entry's Urn against the definition's TypeUrn with Equals,
                    // which is case-sensitive for strings.
                    IComponentDefinition? componentModel = rawComponentDefinitions.FirstOrDefault(comp =>
                        comp.TypeUrn.Equals(rawComponentModel.Urn)
                    );
                    if (componentModel != null)
                    {
                        // The key is the definition's TypeUrn. Because the match used Equals, it
                        // equals the raw Urn that the ContainsKey check tested.
                        components.Add(componentModel.TypeUrn,
                            ResolveComponent(packageId, rawComponentModel, componentModel, definitions, systemType,
                                additionalRawComponents)
                        );
                    }
                    else
                    {
                        // Unknown URNs are dropped rather than failing, so the result can hold
                        // fewer components than there were standalone entries.
                        Log.Warn($"{rawComponentModel.Urn} was ignored because it was not found in the definitions.");
                    }
                }
            }

            return components;
        }

        /// <summary>
        ///     Resolves package component from raw definitions.
        /// </summary>
        /// <param name="packageId">Package ID.</param>
        /// <param name="rawComponentModel">Raw component model.</param>
        /// <param name="componentModel">Raw component definition.</param>
        /// <param name="definitions">Package Definitions.</param>
        /// <param name="systemType">System Type</param>
        /// <param name="additionalComponents">Additional raw components</param>
        /// <returns>Package component model.</returns>
        private IPackageComponentModel ResolveComponent(string packageId,
            RawComponentsModel.RawComponentModel rawComponentModel, IComponentDefinition componentModel,
            PackageDefinitionsModel definitions, SystemTypeEnum systemType,
            IEnumerable<RawComponentsModel.RawComponentModel> additionalComponents)
        {
            // Stays null when the raw entry has no order, or when the order factory returns null
            // for it.
            IPackageComponentOrder? order = null;
            var orderModel = rawComponentModel.Order;
            // The property pattern both null-checks the factory result and binds it, so a raw
            // order that the factory cannot convert counts the same as a missing one.
            if (orderModel != null && componentOrderFactory.Create(orderModel) is { } packageComponentOrder)
            {
                order = packageComponentOrder;
            }
            else
            {
                // Only logged. The component is still built, with a null Order.
                Log.Error($"Component '({packageId}.{componentModel.TypeUrn}' does not contain an order number.");
            }

            // The initializer's members are evaluated in the order written, so channels,
            // sub-components and channel references are all resolved while this model is created,
            // and any exception there aborts the whole Create call. ParameterSets is taken from
            // Clone through an ICloneable cast, so a non-null value that is not ICloneable throws
            // InvalidCastException, while a Clone result of another type becomes null through
            // "as". Missing Standalone, Category, SortPrefix and FieldHandler become false, empty,
            // DefaultSortPrefix and empty.
            return new PackageComponentModel()
            {
                PackageId = packageId,
                Order = order,
                SystemType = systemType,
                BaseUrn = componentModel.BaseUrn,
                TypeUrn = componentModel.TypeUrn,
                LogicalNameTemplate = BuildLogicalNameTemplate(componentModel.TypeUrn, componentModel.Name),
                Name = componentModel.Name,
                DefaultIcon = componentModel.DefaultIcon,
                Standalone = rawComponentModel.Standalone ?? false,
                Category = rawComponentModel.Category ?? string.Empty,
                SortPrefix = rawComponentModel.SortPrefix ?? DefaultSortPrefix,
                FieldHandler = rawComponentModel.FieldHandler ?? string.Empty,
                ParameterDictionary = ResolveParameter(componentModel.Parameter),
                ChannelDictionary = ResolveChannels(packageId, componentModel.Channels, definitions),
                SubComponentDictionary = ResolveSubComponents(packageId, systemType, componentModel.SubComponents,
                    definitions, additionalComponents),
                ChannelRefDictionary = ResolveChannelRefs(packageId, componentModel.ChannelReferences),
                ParameterSets = ((ICloneable)componentModel.ParameterSets)?.Clone() as IPackageParameterSetsModel,
                Restrictions = ResolveRestrictions(componentModel.Restrictions),
                SlotsDefinitions = componentModel.SlotsDefinitions,
                ConfigurationEstimate = new Func<TimeSpan>(() =>
                {
                    // The lambda is invoked immediately, so the estimate is computed once, at
                    // construction, not on each read.
                    if (componentModel.ConfEstMilliSec == null)
                    {
                        // The setting is read as seconds, whereas the component's own value is
                        // read as milliseconds. For example, a default of 5 gives 5 s.
                        return TimeSpan.FromSeconds(this.componentEstimationSettings.DefaultComponentEstimation);
                    }

                    // For example, ConfEstMilliSec 1500 gives 1.5 s.
                    return TimeSpan.FromMilliseconds(componentModel.ConfEstMilliSec.Value);
                })()
            };
        }

        /// <summary>
        ///     Resolves package component channel references from an component structure model.
        /// </summary>
        /// <param name="packageId">Package ID.</param>
        /// <param name="componentModelChannelReferences">Channel references from component structure model</param>
        /// <returns>Collection of all package channel references from a component structure model</returns>
        private IDictionary<string, IPackageChannelRefModel>
            ResolveChannelRefs(string packageId, IDictionary<string, IComponentChannelReferenceDefinition> componentModelChannelReferences)
        {
            // Keyed by ReferenceUrn, not TypeUrn. Two references with the same ReferenceUrn
            // collapse to the first, even when their TypeUrn values differ.
            return ResolveDefinitionObjects(componentModelChannelReferences.Values,
                channelRef => channelRef.ReferenceUrn,
                channelRef => ResolveChannelRef(packageId, channelRef));
        }
        
        /// <summary>
        ///     Resolves package component channel reference from an component structure model.
        /// </summary>
        /// <param name="packageId">Package ID.</param>
        /// <param name="referenceDefinition">Channel reference from component structure model.</param>
        /// <returns>Package channel reference model.</returns>
        private IPackageChannelRefModel ResolveChannelRef(string packageId, IComponentChannelReferenceDefinition referenceDefinition)
        {
            // The logical name template falls back to the last segment of ReferenceUrn when the
            // converted Name is empty. The parameters go through the same first-Id-wins resolution
            // as the components' parameters.
            return new PackageChannelRefModel()
            {
                Name = referenceDefinition.Name,
                PackageId = packageId,
                LogicalNameTemplate = BuildLogicalNameTemplate(referenceDefinition.ReferenceUrn, referenceDefinition.Name),
                ReferenceUrn = referenceDefinition.ReferenceUrn,
                TypeUrn = referenceDefinition.TypeUrn,
                Count = referenceDefinition.Count,
                Dependencies = this.parameterDependenciesFactory.Create(referenceDefinition.DependencyParameter, referenceDefinition.DependencyCondition),
                DefaultIcon = referenceDefinition.DefaultIcon,
                ParameterDictionary = this.ResolveParameter(referenceDefinition.Parameter)
            };
        }

        /// <summary>
        ///     Resolves parameters from a parameter structure model.
        /// </summary>
        /// <param name="parameter">Parameter dictionary from the structure dictionary.</param>
        /// <returns>Collection of all package parameters from a parameter structure model</returns>
        private IDictionary<string, IPackageParameterModelBase>
            ResolveParameter(IDictionary<string, IPackageParameterModelBase> parameter)
        {
            // The keys are taken from each parameter's Id rather than from the incoming
            // dictionary's keys. The values pass through unchanged, so the result holds the same
            // parameter instances as the definitions.
            return ResolveDefinitionObjects<IPackageParameterModelBase, IPackageParameterModelBase>(
                parameter.Values,
                param => param.Id,
                param => param
            );
        }

        /// <summary>
        ///     Resolves package channels from an component structure model.
        /// </summary>
        /// <param name="packageId">Package ID.</param>
        /// <param name="channels">Channel dictionary from the strcuture dictionary.</param>
        /// <param name="definitions">Package Definitions.</param>
        /// <returns>Collection of all package channels from a component structure model</returns>
        private IDictionary<string, IPackageChannelModel> ResolveChannels(string packageId, IDictionary<string, IComponentChannelDefinition> channels,
            PackageDefinitionsModel definitions)
        {
            // Keyed by the channel's TypeUrn. The first component channel with a given TypeUrn
            // wins.
            IDictionary<string, IPackageChannelModel> resolvedChannels = new Dictionary<string, IPackageChannelModel>();

            // The step is 10 raised to the number of characters in the longest Count value, which
            // is always larger than that Count. For example, Counts 3 and 12 give a longest length
            // of 2, so the step is 100. With no channels the step is 0, but the loop does not run
            // anyway.
            var channelIndexStep = channels.Values.Any()
                ? (int)Math.Pow(10, channels.Values.Max(ch => ch.Count.ToString().Length))
                : 0;
            foreach (var componentChannelDefinition in channels.Values)
            {
                if (!resolvedChannels.ContainsKey(componentChannelDefinition.TypeUrn))
                {
                    // Compared with ==, which is ordinal string equality. A channel whose TypeUrn
                    // has no base definition is dropped without logging, unlike unknown
                    // components.
                    IChannelDefinition? baseChannel = definitions.Channels.FirstOrDefault(ch =>
                        ch.Urn == componentChannelDefinition.TypeUrn);

                    if (baseChannel != null)
                    {
                        // The index is (number already resolved + 1) × step, so dropped channels
                        // do not use up an index. With step 10 and channels A (found), B
                        // (missing), C (found), A gets 10 and C gets 20. The cast requires the
                        // ComponentChannel instance to also implement IPackageChannelModel,
                        // otherwise it throws InvalidCastException.
                        resolvedChannels.Add(componentChannelDefinition.TypeUrn,
                            (IPackageChannelModel)ResolveChannel(packageId, baseChannel, componentChannelDefinition,
                                (resolvedChannels.Count + 1) * channelIndexStep));
                    }
                }
            }

            return resolvedChannels;
        }

        /// <summary>
        ///     Resolves package channel from an component structure model.
        /// </summary>
        /// <param name="packageId">Package ID.</param>
        /// <param name="baseChannel">Base channel definition.</param>
        /// <param name="componentChannel">Component channel referecnce.</param>
        /// <param name="index">Index counter for the channels.</param>
        /// <returns>Collection of all package channels from a component structure model.</returns>
        private IPackageComponentChannel ResolveChannel(string packageId, IChannelDefinition baseChannel,
            IComponentChannelDefinition componentChannel, int index)
        {
            // The component channel's Name is preferred. Only when it is null do both Name and the
            // template fall back to the base channel's Name and Urn. Data points come from the
            // base definition, and the component channel only supplies templates for them. A
            // FieldType equal to "KNX" (exact case) selects KNX data points. A missing
            // ConfEstMilliSec gives TimeSpan.Zero, not the configured default. Enabled and Visible
            // are always true here, and SortIndex and FieldHandlerName are empty.
            return new PackageComponentModel.ComponentChannel()
            {
                PackageId = packageId,
                LogicalNameTemplate = componentChannel.Name != null
                    ? BuildLogicalNameTemplate(componentChannel.TypeUrn, componentChannel.Name)
                    : BuildLogicalNameTemplate(baseChannel.Urn, baseChannel.Name),
                Name = componentChannel.Name ?? baseChannel.Name,
                TypeUrn = componentChannel.TypeUrn,
                ObvobexHint = null,
                FieldType = componentChannel.FieldType ?? string.Empty,
                FieldHandlerName = string.Empty,
                Enabled = true,
                Visible = true,
                SortIndex = string.Empty,
                Index = index,
                Count = componentChannel.Count,
                DefaultIcon = componentChannel.DefaultIcon,
                DependencyParameter = componentChannel.DependencyParameter,
                DependencyCondition = componentChannel.DependencyCondition,
                DataPoints = ResolveChannelDataPoints(
                    baseChannel.DataPoints,
                    componentChannel.DataPoints,
                    componentChannel.FieldType?.Equals("KNX") ?? false
                ).ToArray(),
                ParameterDictionary = ResolveParameter(componentChannel.Parameter),
                ParameterSets = ((ICloneable)componentChannel.ParameterSet)?.Clone() as IPackageParameterSetsModel,
                ConfigurationEstimate = componentChannel.ConfEstMilliSec != null
                    ? TimeSpan.FromMilliseconds((double)componentChannel.ConfEstMilliSec)
                    : TimeSpan.Zero,
                SlotId = componentChannel.SlotId
            };
        }

        /// <summary>
        ///     Resolve package channel data points from a component structure's channel model.
        /// </summary>
        /// <param name="dataPoints">Datapoints dictionary from the channel dictionary.</param>
        /// <param name="dataPointTemplates">Datapoint template definitions from the component channel definition.</param>
        /// <param name="knxDataPoint">Flag to inidicate whether the datapoint is from a KNX channel or not.</param>
        /// <returns>Collection of all channel data point from a component structure model from its channel model.</returns>
        private IEnumerable<IPackageDataPointModel> ResolveChannelDataPoints(IEnumerable<IChannelDataPointDefinition> dataPoints,
            IDictionary<int, IChannelDataPointTemplateDefinition>? dataPointTemplates = null,
            bool knxDataPoint = false)
        {
            // Lazily yields exactly one model per base data point, and templates never add data
            // points. Its caller materializes the sequence with ToArray, so it runs once per
            // channel.
            foreach (var channelDataPoint in dataPoints)
            {
                // The switch below sets the fields that depend on which kind was created. The
                // shared fields are set after the switch.
                var dataPoint = knxDataPoint
                    ? new PackageChannelModel.KnxDataPoint()
                    : new PackageChannelModel.DataPoint();

                switch (dataPoint)
                {
                    case PackageChannelModel.KnxDataPoint knxDp:
                    {
                        // Templates are looked up by the data point's Index. The "== true"
                        // comparison also covers a null template dictionary.
                        if (dataPointTemplates?.ContainsKey(channelDataPoint.Index) == true)
                        {
                            var dpIndexDefinition = dataPointTemplates[channelDataPoint.Index];
                            // The break inside this branch leaves the whole switch, so the empty
                            // defaults below are skipped only when a non-null template was found.
                            // A missing SaveValue in the template becomes false.
                            if (dpIndexDefinition != null)
                            {
                                knxDp.DataPointType = dpIndexDefinition.DatapointType;
                                knxDp.SaveValue = dpIndexDefinition.SaveValue ?? false;
                                knxDp.DefaultValueInit = dpIndexDefinition.DefaultValueInit;
                                knxDp.DefaultValue = dpIndexDefinition.DefaultValue;
                                break;
                            }
                        }

                        // Reached when there is no template dictionary, no entry for this Index,
                        // or a null entry. DataPointType is only ever set for KNX data points.
                        knxDp.DataPointType = string.Empty;
                        knxDp.SaveValue = false;
                        knxDp.DefaultValueInit = string.Empty;
                        knxDp.DefaultValue = string.Empty;
                        break;
                    }
                    // Non-KNX data points never read templates, even when the component channel
                    // supplies some.
                    default:
                        dataPoint.DefaultValueInit = string.Empty;
                        dataPoint.DefaultValue = string.Empty;
                        break;
                }

                // Requires every channel data point definition to also implement
                // IDataPointDefinition. Otherwise the cast throws InvalidCastException on
                // enumeration, and ToArray in the caller propagates it.
                var dataPointDefinition = (IDataPointDefinition)channelDataPoint;
                dataPoint.Index = channelDataPoint.Index;
                dataPoint.Name = dataPointDefinition.Name;
                dataPoint.TypeUrn = dataPointDefinition.Urn;
                dataPoint.Description = dataPointDefinition.Description;
                dataPoint.ValueEvent = channelDataPoint.Event;
                // EventAlways needs the exact lowercase value "always", while Eventing accepts "M"
                // or "O" in any case. For example, "always" gives EventAlways true and Eventing
                // false, and "o" gives Eventing true. ValueEvent keeps the raw string.
                dataPoint.EventAlways = !string.IsNullOrWhiteSpace(channelDataPoint.Event) &&
                                        channelDataPoint.Event == "always";
                dataPoint.Eventing = !string.IsNullOrWhiteSpace(channelDataPoint.Event) &&
                                     (channelDataPoint.Event.ToUpper() == "M" ||
                                      channelDataPoint.Event.ToUpper() == "O");
                // Read and Write are true only for "M" or "O" in any case. Null, whitespace or any
                // other text, such as "x", gives false.
                dataPoint.Read = !string.IsNullOrWhiteSpace(channelDataPoint.Read) &&
                                 (channelDataPoint.Read.ToUpper() == "M" || channelDataPoint.Read.ToUpper() == "O");
                dataPoint.Write = !string.IsNullOrWhiteSpace(channelDataPoint.Write) &&
                                  (channelDataPoint.Write.ToUpper() == "M"  ||
                                   channelDataPoint.Write.ToUpper() == "O");
                dataPoint.Subtype = dataPointDefinition.Subtype;
                dataPoint.Value = dataPointDefinition.Value;
                // Fixed defaults for every data point: no hint, enabled, visible and a cache
                // timeout of 0.
                dataPoint.ObvobexHint = null;
                dataPoint.Enabled = true;
                dataPoint.Visible = true;
                dataPoint.CachedValueTimeout = 0;
                // Only "M" in any case marks a data point as mandatory, so "O" gives false here
                // even though it enables Read, Write and Eventing.
                dataPoint.Mandatory = !string.IsNullOrWhiteSpace(channelDataPoint.Mandatory) &&
                                      channelDataPoint.Mandatory.ToUpper() == "M";
                // The plain Name is used, without the "-{0}" suffix or the URN fallback that
                // BuildLogicalNameTemplate gives components and channels.
                dataPoint.LogicalNameTemplate = dataPointDefinition.Name;

                yield return dataPoint;
            }
        }

        /// <summary>
        ///     Resolves package sub-component models from an component structure model.
        /// </summary>
        /// <param name="packageId">Package ID.</param>
        /// <param name="systemType">System Type</param>
        /// <param name="subComponents">Sub-component dictionary from the component structure dictionary.</param>
        /// <param name="definitions">Package Definitions.</param>
        /// <param name="additionalComponents">Additional raw components.</param>
        /// <returns>Collection of all sub-components from a component structure model.</returns>
        private IDictionary<string, IPackageSubComponentModel> ResolveSubComponents(string packageId,
            SystemTypeEnum systemType,
            IDictionary<string, IComponentSubComponentDefinition> subComponents, PackageDefinitionsModel definitions,
            IEnumerable<RawComponentsModel.RawComponentModel> additionalComponents)
        {
            // Keyed by TypeUrn with the first entry winning, so ResolveSubComponent runs only once
            // per distinct TypeUrn.
            return ResolveDefinitionObjects(
                subComponents.Values,
                subComp => subComp.TypeUrn,
                subComp => ResolveSubComponent(packageId, systemType, subComp, definitions, additionalComponents)
            );
        }

        /// <summary>
        ///     Resolves package sub-component from an component structure model.
        /// </summary>
        /// <param name="packageId">Package ID.</param>
        /// <param name="systemType">System type.</param>
        /// <param name="subComponentModel">Sub-component dictionary from the component structure dictionary.</param>
        /// <param name="definitions">Package Definitions.</param>
        /// <param name="additionalComponents">Additional raw components.</param>
        /// <returns>Package sub-component model.</returns>
        private IPackageSubComponentModel ResolveSubComponent(string packageId, SystemTypeEnum systemType,
            IComponentSubComponentDefinition subComponentModel, PackageDefinitionsModel definitions,
            IEnumerable<RawComponentsModel.RawComponentModel> additionalComponents)
        {
            // SingleOrDefault throws InvalidOperationException when more than one additional raw
            // component has this Urn. When there is none it gives null, and Category then becomes
            // empty and SortPrefix becomes DefaultSortPrefix.
            RawComponentsModel.RawComponentModel? additionalComponent =
                additionalComponents.SingleOrDefault(comp => comp.Urn.Equals(subComponentModel.TypeUrn));
            // Unlike top-level components, no error is logged for a missing order, and
            // ParameterSets and Standalone are not set. A missing ConfEstMilliSec gives
            // TimeSpan.Zero instead of the configured default.
            return new PackageComponentModel.PackageSubComponentModel
            {
                PackageId = packageId,
                SystemType = systemType,
                Order = componentOrderFactory.Create(additionalComponent?.Order),
                TypeUrn = subComponentModel.TypeUrn,
                LogicalNameTemplate = BuildLogicalNameTemplate(subComponentModel.TypeUrn, subComponentModel.Name),
                Name = subComponentModel.Name,
                DefaultIcon = subComponentModel.DefaultIcon,
                Type = subComponentModel.Type,
                Count = subComponentModel.Count,
                Category = additionalComponent?.Category ?? string.Empty,
                SortPrefix = additionalComponent?.SortPrefix ?? DefaultSortPrefix,
                ParameterDictionary = ResolveParameter(subComponentModel.Parameter),
                ChannelDictionary = ResolveChannels(packageId, subComponentModel.Channels, definitions),
                ChannelRefDictionary = ResolveChannelRefs(packageId, subComponentModel.ChannelReferences),
                Restrictions = ResolveRestrictions(subComponentModel.Restrictions),
                SlotsDefinitions = subComponentModel.SlotsDefinitions,
                ConfigurationEstimate = subComponentModel.ConfEstMilliSec != null
                    ? TimeSpan.FromMilliseconds((double)subComponentModel.ConfEstMilliSec)
                    : TimeSpan.Zero
            };
        }

        /// <summary>
        ///     Creates the logical name template from a component name.
        /// </summary>
        /// <param name="urn">The component urn.</param>
        /// <param name="name">The component name.</param>
        /// <returns>Logical name template.</returns>
        private string BuildLogicalNameTemplate(string urn, string name)
        {
            // Spaces are turned into underscores before the camel-case conversion. The name must
            // not be null, because Replace is called on it directly.
            var logicalNameTemplate = name.Replace(" ", "_").ConvertUnderscoreToCamelCase();
            // When the converted name is empty, the last non-empty dot-separated URN segment is
            // used. For example, "a.b.Switch" gives "Switch" and so the template "Switch-{0}".
            if (logicalNameTemplate.IsEmpty()) logicalNameTemplate = urn.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            // A "$auto$" marker is replaced in place by "-{0}", and no suffix is appended. For
            // example, "Relay$auto$Out" becomes "Relay-{0}Out".
            if (logicalNameTemplate?.Contains("$auto$") == true)
            {
                return logicalNameTemplate.Replace("$auto$", "-{0}");
            }

            // Otherwise "-{0}" is appended as a composite-format slot. If the URN has no segments
            // either, LastOrDefault gives null and the result is just "-{0}", because
            // concatenating null adds nothing.
            return logicalNameTemplate + "-{0}";
        }

        /// <summary>
        ///     Resolves package objects from multiple definitions for components.
        /// </summary>
        /// <param name="definitions">The definitions from the raw component structure.</param>
        /// <param name="getKey">Function to return the key.</param>
        /// <param name="getValue">Function to return the value.</param>
        /// <param name="definitionCondition">Optional condition to manipulate the base function.</param>
        /// <typeparam name="TPackage">Package type.</typeparam>
        /// <typeparam name="TDefinition">Definition type.</typeparam>
        /// <returns>Key/value collection of the package objects.</returns>
        private IDictionary<string, TPackage> ResolveDefinitionObjects<TPackage, TDefinition>(
            IEnumerable<TDefinition> definitions, Func<TDefinition, string> getKey,
            Func<TDefinition, TPackage> getValue, Func<TDefinition, bool>? definitionCondition = null)
        {
            // The first definition per key wins, and getValue is never invoked for a later
            // duplicate, so its nested resolution does not run. A null key throws
            // ArgumentNullException from ContainsKey.
            IDictionary<string, TPackage> keyValues = new Dictionary<string, TPackage>();
            foreach (var definition in definitions)
            {
                var key = getKey.Invoke(definition);
                if (!keyValues.ContainsKey(key))
                {
                    // The condition is checked only for keys not yet stored, and it defaults to
                    // true. A rejected definition does not reserve its key, so a later definition
                    // with the same key can still be added.
                    if (definitionCondition?.Invoke(definition) ?? true )
                    {
                        keyValues.Add(key, getValue.Invoke(definition));
                    }
                }
            }

            return keyValues;
        }

        /// <summary>
        ///     Resolves package restrictions from a raw component's restriction model.
        /// </summary>
        /// <param name="definitions">The restrictions from the raw component structure.</param>
        /// <returns>Collection of package restrictions.</returns>
        private IEnumerable<IPackageRestrictionModel>? ResolveRestrictions(IEnumerable<IComponentRestrictionDefinition> definitions)
        {
            // Null input gives a null result rather than an empty sequence, so Restrictions can be
            // null on the models.
            if (definitions == null) return null;
            // Select is deferred, so new restriction models, together with their conditions and
            // dependencies, are created every time the sequence is enumerated.
            return definitions.Select(definition => new PackageRestrictionModel()
            {
                Type = definition.Type,
                Value = definition.Value,
                Conditions = ResolveRestrictionConditions(definition.Conditions)
            });
        }

        /// <summary>
        ///     Resolves package restriction conditions from a raw component's restriction model.
        /// </summary>
        /// <param name="definitions">The restriction conditions from the raw component structure.</param>
        /// <returns>Collection of package restriction conditions.</returns>
        private IEnumerable<IPackageConditionModel>? ResolveRestrictionConditions(IEnumerable<IComponentRestrictionConditionDefinition> definitions)
        {
            // Null input gives null, the same way as for restrictions.
            if (definitions == null) return null;
            // Also deferred. Each enumeration builds new condition objects, and their dependency
            // sequences are resolved lazily as well.
            return definitions.Select(definition => new PackageRestrictionModel.Condition()
            {
                DependencyType = definition.Type,
                Operator = definition.Operator,
                Dependencies = ResolveRestrictionConditionDependencies(definition.Dependencies)
            });
        }

        /// <summary>
        ///     Resolves package restriction condition dependencies from a raw component's restriction model.
        /// </summary>
        /// <param name="definitions">The restriction condition dependencies from the raw component structure.</param>
        /// <returns>Collection of package restriction condition dependencies.</returns>
        private IEnumerable<IPackageDependencyModel>? ResolveRestrictionConditionDependencies(IEnumerable<IComponentRestrictionConditionDependencyDefinition> definitions)
        {
            // Null input gives null. Otherwise each dependency copies only its attribute and
            // value.
            if (definitions == null) return null;
            return definitions.Select(definition => new PackageRestrictionModel.Condition.Dependency()
            {
                Attribute = definition.Attrbute,
                Value = definition.Value
            });
        }
    }
}
