/*
 * Holds a device package's definitions in seven dictionaries keyed by URN strings, and defines the
 * nested definition classes stored in them. The outer model keeps the dictionaries it is given.
 * Its enumerable properties expose their Values, and its Get methods look up one entry by URN,
 * returning null when the URN is absent. The nested classes have internal setters, so code outside
 * the assembly only reads them. SubComponent, ComponentChannel, ComponentChannelReference and the
 * restriction classes implement ICloneable and copy down their trees: parameters and restrictions
 * are cloned per entry, while parameter sets, slot definitions, data point templates and regexes
 * are shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    public class PackageDefinitionsModel
    {
        /// <summary>
        /// Keyed by URN. The constructor keeps the caller's dictionary object itself, so entries
        /// the caller adds or removes later show up through AlarmComponents and
        /// GetAlarmComponentDefinition.
        /// </summary>
        private readonly IDictionary<string, AlarmComponent> alarmComponentDefinitions;
        private readonly IDictionary<string, IComponentDefinition> componentDefinitions;
        private readonly IDictionary<string, IChannelDefinition> channelDefinitions;
        private readonly IDictionary<string, IChannelTemplateDefinition> channelTemplateDefinitions;
        private readonly IDictionary<string, IDataPointDefinition> dataPointDefinition;
        private readonly IDictionary<string, IValueDefinition> valueDefinition;
        private readonly IDictionary<string, ISubtypeDefinition> subTypeDefinition;

        /// <summary>
        /// No argument is checked. A null dictionary is accepted here and only throws later, when
        /// the matching Get method or AlarmComponents touches it.
        /// </summary>
        public PackageDefinitionsModel(
            IDictionary<string, AlarmComponent> alarmComponentDefinitions,
            IDictionary<string, IComponentDefinition> componentDefinitions,
            IDictionary<string, IChannelDefinition> channelDefinitions,
            IDictionary<string, IChannelTemplateDefinition> channelTemplateDefinitions,
            IDictionary<string, IDataPointDefinition> dataPointDefinition,
            IDictionary<string, IValueDefinition> valueDefinition,
            IDictionary<string, ISubtypeDefinition> subTypeDefinition)
        {
            this.alarmComponentDefinitions = alarmComponentDefinitions;
            this.componentDefinitions = componentDefinitions;
            this.channelDefinitions = channelDefinitions;
            this.channelTemplateDefinitions = channelTemplateDefinitions;
            this.dataPointDefinition = dataPointDefinition;
            this.valueDefinition = valueDefinition;
            this.subTypeDefinition = subTypeDefinition;
        }

        /// <summary>
        /// Unlike the six properties below, this one has no null-conditional, so a null alarm
        /// dictionary throws NullReferenceException instead of yielding null.
        /// </summary>
        public IEnumerable<AlarmComponent> AlarmComponents => this.alarmComponentDefinitions.Values;
        /// <summary>
        /// Yields null, not an empty sequence, when the dictionary was passed as null, so callers
        /// must check before enumerating.
        /// </summary>
        public IEnumerable<IComponentDefinition> Components => this.componentDefinitions?.Values;
        public IEnumerable<IChannelDefinition> Channels => this.channelDefinitions?.Values;
        public IEnumerable<IChannelTemplateDefinition> ChannelTemplates => this.channelTemplateDefinitions?.Values;
        public IEnumerable<IDataPointDefinition> DataPoints => this.dataPointDefinition?.Values;
        public IEnumerable<IValueDefinition> Values => this.valueDefinition?.Values;
        public IEnumerable<ISubtypeDefinition> SubTypes => this.subTypeDefinition?.Values;

        /// <summary>
        /// Each Get method calls ContainsKey and then the indexer, and returns null for an unknown
        /// URN instead of throwing. For example, GetChannelDefinition on a URN not in the channel
        /// dictionary gives null. A null dictionary still throws NullReferenceException here, since
        /// these methods use no null-conditional.
        /// </summary>
        public AlarmComponent GetAlarmComponentDefinition(string urn) => this.alarmComponentDefinitions.ContainsKey(urn) ? this.alarmComponentDefinitions[urn] : null;
        public IChannelDefinition GetChannelDefinition(string urn) => this.channelDefinitions.ContainsKey(urn) ? this.channelDefinitions[urn] : null;
        public IChannelTemplateDefinition GetChannelTemplateDefinition(string urn) => this.channelTemplateDefinitions.ContainsKey(urn) ? this.channelTemplateDefinitions[urn] : null;
        public IDataPointDefinition GetDataPointDefinition(string urn) => this.dataPointDefinition.ContainsKey(urn) ? this.dataPointDefinition[urn] : null;
        public IValueDefinition GetValueDefinition(string urn) => this.valueDefinition.ContainsKey(urn) ? this.valueDefinition[urn] : null;
        public ISubtypeDefinition GetSubTypeDefinition(string urn) => this.subTypeDefinition.ContainsKey(urn) ? this.subTypeDefinition[urn] : null;

        /// <summary>
        /// Its two dictionaries have private getters, so other code reaches them only through
        /// Parameter, DataPoints and the indexer. Both must be set before any of those is read, or
        /// the read throws NullReferenceException.
        /// </summary>
        public class Channel : IChannelDefinition
        {
            /// <summary>
            /// Urn of the channel
            /// </summary>
            public string Urn { get; internal set; }
            public string Name { get; internal set; }
            public string BaseTypeUrn { get; internal set; }
            public int DefaultReadIndex { get; internal set; }
            public int DefaultWriteIndex { get; internal set; }
            /// <summary>
            /// Enumerates the dictionary's values, so the order follows the dictionary
            /// implementation rather than the keys.
            /// </summary>
            public IEnumerable<IPackageParameterModelBase> Parameter => this.ParameterDefinitions.Values;
            public IEnumerable<IChannelDataPointDefinition> DataPoints => this.DataPointDefinitions.Values;
            internal IDictionary<string, IPackageParameterModelBase> ParameterDefinitions { private get; set; }
            internal IDictionary<int, IChannelDataPointDefinition> DataPointDefinitions { private get; set; }
            /// <summary>
            /// The index is a dictionary key, not a position. With data points stored under keys 1
            /// and 3, this[3] returns the entry stored under 3, and this[2] throws
            /// KeyNotFoundException.
            /// </summary>
            public IChannelDataPointDefinition this[int index] => this.DataPointDefinitions[index];
        }


        /// <summary>
        /// Unlike Channel, it exposes its parameter dictionary (keyed by string) and its data point
        /// dictionary (keyed by int index) directly, including their getters.
        /// </summary>
        public class ChannelTemplate : IChannelTemplateDefinition
        {
            public string TemplateUrn { get; internal set; }
            public string Urn { get; internal set; }
            public string FieldType { get; internal set; }
            public IDictionary<string, IPackageParameterModelBase> Parameter { get; internal set; }
            public IPackageParameterSetsModel ParameterSet { get; internal set; }
            public IDictionary<int, IChannelDataPointTemplateDefinition> DataPoints { get; internal set; }
        }

        public class ChannelDataPointTemplate : IChannelDataPointTemplateDefinition
        {
            public int Index { get; internal set; }
            public string DefaultValue { get; internal set; }
            public string DefaultValueInit { get; internal set; }
            public string DatapointType { get; internal set; }
            /// <summary>
            /// Nullable, so a template can leave this unspecified, which is distinct from an
            /// explicit false.
            /// </summary>
            public bool? SaveValue { get; internal set; }
        }

        /// <summary>
        /// Inherits Urn, Name, Description, Value and Subtype from DataPoint, and adds Index plus
        /// four settings that are held as strings rather than booleans.
        /// </summary>
        public class ChannelDataPoint : DataPoint, IChannelDataPointDefinition
        {
            public int Index { get; internal set; }
            public string Mandatory { get; internal set; }
            public string Read { get; internal set; }
            public string Write { get; internal set; }
            public string Event { get; internal set; }
        }

        public class DataPoint : IDataPointDefinition
        {
            public string Description { get; internal set; }
            public string Urn { get; internal set; }
            public IValueDefinition Value { get; internal set; }
            public ISubtypeDefinition Subtype { get; internal set; }
            public string Name { get; internal set; }
        }

        public class ValueDefinition : IValueDefinition
        {
            public string Urn { get; internal set; }
            public string Description { get; internal set; }
            public string Name { get; internal set; }
        }

        public class SubtypeDefinition : ISubtypeDefinition
        {
            public string Urn { get; internal set; }
            public string Description { get; internal set; }
            public string Name { get; internal set; }
        }

        /// <summary>
        /// Unlike the other definition classes, it is filled through a constructor and implements
        /// no interface. The channel sequence is stored as passed, without a copy or a null check.
        /// </summary>
        public class AlarmComponent
        {
            public AlarmComponent(string urn, string name, IEnumerable<AlarmComponentChannel> channels)
            {
                this.Urn = urn;
                this.Name = name;
                this.Channels = channels;
            }

            public string Urn        { get; internal set; }
            public string Name       { get; internal set; }
            public IEnumerable<AlarmComponentChannel> Channels { get; internal set; }
        }

        public class AlarmComponentChannel
        {
            /// <summary>
            /// All seven values are stored as passed. Nothing is validated, so count may be zero or
            /// negative.
            /// </summary>
            public AlarmComponentChannel(string name, string fieldType, string fieldHandlerName, string typeUrn, bool enable, bool visible, int count)
            {
                this.Name = name;
                this.FieldType = fieldType;
                this.FieldHandlerName = fieldHandlerName;
                this.TypeUrn = typeUrn;
                this.Enable = enable;
                this.Visible = visible;
                this.Count = count;
            }

            public string Name             { get; internal set; }
            public string FieldType        { get; internal set; }
            public string FieldHandlerName { get; internal set; }
            public string TypeUrn          { get; internal set; }
            public bool   Enable           { get; internal set; }
            public bool   Visible          { get; internal set; }
            public int    Count            { get; internal set; }
        }

        /// <summary>
        /// Holds the members shared by top-level components and sub-components. SubComponent.Clone
        /// copies every one of these members.
        /// </summary>
        public abstract class ComponentBase : IComponentBase
        {
            public string                                   TypeUrn               { get; internal set; }
            public string                                   Name                  { get; internal set; }
            public int                                      DefaultIcon           { get; internal set; }
            public IDictionary<string, IComponentChannelDefinition> Channels      { get; internal set; }
            public IDictionary<string, IPackageParameterModelBase> Parameter      { get; internal set; }
            public IPackageParameterSetsModel               ParameterSets         { get; internal set; }
            public IDictionary<string, IComponentChannelReferenceDefinition> ChannelReferences { get; internal set; }
            public IEnumerable<IComponentRestrictionDefinition> Restrictions      { get; internal set; }
            public IPackageSlotsDefinitionsModel SlotsDefinitions                 { get; internal set; }
            public int?                                     ConfEstMilliSec      { get; internal set; } //optional confirmation timeout milliseconds overwrite
        }

        /// <summary>
        /// Adds a base URN and the sub-components keyed by string. This class does not implement
        /// ICloneable itself, unlike SubComponent.
        /// </summary>
        public class Component : ComponentBase, IComponentDefinition
        {
            public string BaseUrn { get; internal set; }
            public IDictionary<string, IComponentSubComponentDefinition> SubComponents { get; internal set; }
        }

        public class SubComponent : ComponentBase, IComponentSubComponentDefinition, ICloneable
        {
            public int Count                           { get; internal set; }
            public int Max                             { get; internal set; }
            public SubComponentType Type               { get; internal set; }

            /// <summary>
            /// Copies the channel, channel reference, parameter and restriction entries one by one.
            /// Channels, ChannelReferences and Parameter must be non-null, or ToDictionary throws
            /// ArgumentNullException. Every parameter value must implement ICloneable, or the cast
            /// throws InvalidCastException. Restrictions may be null, and the copy then keeps null.
            /// Max is copied, and the clone shares ParameterSets and SlotsDefinitions with the
            /// source.
            /// </summary>
            public object Clone()
            {
                // ToDictionary builds new dictionaries with the same keys, so adding or removing
                // entries on the clone leaves the source untouched. Restrictions, however, is a
                // deferred Select query, so fresh restriction clones are made each time the
                // clone's Restrictions is enumerated.
                SubComponent clone = new SubComponent
                {
                    Name = this.Name,
                    TypeUrn = this.TypeUrn,
                    DefaultIcon = this.DefaultIcon,
                    Count = this.Count,
                    Max = this.Max,
                    Type = this.Type,
                    ParameterSets = this.ParameterSets,
                    SlotsDefinitions = this.SlotsDefinitions,
                    Channels = this.Channels.ToDictionary(ch => ch.Key, ch => (IComponentChannelDefinition)ch.Value.Clone()),
                    ChannelReferences = this.ChannelReferences.ToDictionary(ch => ch.Key, ch => (IComponentChannelReferenceDefinition)ch.Value.Clone()),
                    Parameter = this.Parameter.ToDictionary(pr => pr.Key, pr => (IPackageParameterModelBase)((ICloneable)pr.Value).Clone()),
                    Restrictions = this.Restrictions?.Select(restriction => (IComponentRestrictionDefinition)restriction.Clone()),
                    ConfEstMilliSec = this.ConfEstMilliSec
                };
                return clone;
            }
        }

        public class ComponentChannel : IComponentChannelDefinition, ICloneable
        {
            public string                                   Name                  { get; internal set; }
            public int                                      DefaultIcon           { get; internal set; }
            public string                                   TypeUrn               { get; internal set; }
            public int                                      Count                 { get; internal set; }
            public string                                   DependencyParameter   { get; internal set; }
            public string                                   DependencyCondition   { get; internal set; }
            public IDictionary<string, IPackageParameterModelBase> Parameter      { get; internal set; }
            public IPackageParameterSetsModel               ParameterSet          { get; internal set; }
            public IDictionary<int, IChannelDataPointTemplateDefinition> DataPoints { get; internal set; }
            public int?                                     ConfEstMilliSec       { get; internal set; }
            public string FromTemplate                                            { get; internal set; }
            public string FieldType                                               { get; internal set; }
            public string SlotId                                                  { get; internal set; }

            public object Clone()
            {
                // Parameter entries are cloned one by one, so Parameter must be non-null and each
                // of its values must implement ICloneable. DataPoints and ParameterSet are shared
                // with the source. The unqualified ConfEstMilliSec on the right-hand side resolves
                // to this instance, so the timeout is copied like the other values.
                return new ComponentChannel
                {
                    Name = this.Name,
                    DefaultIcon = this.DefaultIcon,
                    TypeUrn = this.TypeUrn,
                    Count = this.Count,
                    FromTemplate = this.FromTemplate,
                    FieldType = this.FieldType,
                    DependencyParameter = this.DependencyParameter,
                    DependencyCondition = this.DependencyCondition,
                    Parameter = this.Parameter.ToDictionary(parameter => parameter.Key, parameter => (IPackageParameterModelBase)((ICloneable)parameter.Value).Clone()),
                    DataPoints = this.DataPoints,
                    ParameterSet = this.ParameterSet,
                    SlotId = this.SlotId,
                    ConfEstMilliSec = ConfEstMilliSec
                };
            }
        }

        public class ComponentChannelReference : IComponentChannelReferenceDefinition, ICloneable
        {
            public string Name                 { get; internal set; }
            public string TypeUrn              { get; internal set; }
            public string ReferenceUrn         { get; internal set; }
            public int    DefaultIcon          { get; internal set; }
            public int Count                   { get; internal set; }
            public string DependencyParameter  { get; internal set; }
            public string DependencyCondition  { get; internal set; }
            public IDictionary<string, IPackageParameterModelBase> Parameter { get; internal set; }

            public object Clone()
            {
                // Copies every member. Parameter is rebuilt with a clone of each value, under the
                // same non-null and ICloneable requirements as in SubComponent.Clone.
                return new ComponentChannelReference
                {
                    Name =  this.Name,
                    TypeUrn =  this.TypeUrn,
                    ReferenceUrn =  this.ReferenceUrn,
                    DefaultIcon =  this.DefaultIcon,
                    Count =  this.Count,
                    DependencyParameter =  this.DependencyParameter,
                    DependencyCondition =  this.DependencyCondition,
                    Parameter =  this.Parameter.ToDictionary(pr => pr.Key, pr => (IPackageParameterModelBase)((ICloneable)pr.Value).Clone())
                };
            }
        }

        public class ComponentRestrictionDefinition : IComponentRestrictionDefinition, ICloneable
        {
            public RestrictionType Type { get; internal set; }
            public int Value { get; internal set; }
            public IEnumerable<IComponentRestrictionConditionDefinition> Conditions { get; internal set; }

            public object Clone()
            {
                // Select throws ArgumentNullException at once when Conditions is null. Otherwise
                // the result is lazy, so the conditions are cloned anew on each enumeration and
                // follow the source sequence as it stands at that moment.
                return new ComponentRestrictionDefinition()
                {
                    Type = this.Type,
                    Value = this.Value,
                    Conditions = this.Conditions.Select(condition => (IComponentRestrictionConditionDefinition)condition.Clone())
                };
            }
        }

        public class ComponentRestrictionConditionDefinition : IComponentRestrictionConditionDefinition, ICloneable
        {
            public RestrictionDepedency Type { get; internal set; }
            public DepedencyOperator Operator { get; internal set; }
            public IEnumerable<IComponentRestrictionConditionDependencyDefinition> Dependencies { get; internal set; }

            public object Clone()
            {
                // Follows the same pattern as the restriction clone: Dependencies must be
                // non-null, and the copies are produced lazily on each enumeration.
                return new ComponentRestrictionConditionDefinition()
                {
                    Type = this.Type,
                    Operator = this.Operator,
                    Dependencies = this.Dependencies.Select(dependency => (IComponentRestrictionConditionDependencyDefinition)dependency.Clone())
                };
            }
        }

        public class ComponentRestrictionConditionDependencyDefinition : IComponentRestrictionConditionDependencyDefinition, ICloneable
        {
            public string Attrbute { get; internal set; }
            public Regex Value { get; internal set; }

            public object Clone()
            {
                // The Regex instance is shared rather than rebuilt. A .NET Regex cannot be changed
                // after construction, so the clone keeps the same pattern and options as the
                // source.
                return new ComponentRestrictionConditionDependencyDefinition()
                {
                    Attrbute = this.Attrbute,
                    Value = this.Value
                };
            }
        }
    }
}
