/*
 * Holds the read-only object tree that ConfigurationParserV1 builds from the configuration section
 * of a JSON project export: project settings, devices with their components, sub components,
 * channels and parameters, a hierarchy of typed elements, and offline components. Each nested
 * class implements one model interface with internal setters, so only code in this assembly fills
 * the values and consumers see getters only. The collection properties receive lazy sequences from
 * the parser, so every enumeration walks the JSON tokens again and yields new objects. Scalar
 * properties are null when the parser found no usable value.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models
{

    /// <summary>
    /// Root of the model; Parse in ConfigurationParserV1 fills Settings, TypedElements, Devices and
    /// OfflineComponents from the JSON keys of the same names.
    /// </summary>
    public class Configuration : IConfiguration
    {
        #region IConfiguration-Properties
        /// <summary>
        /// Null when the configuration token has no ProjectSettings key.
        /// </summary>
        public IProjectSettings Settings { get; internal set; }
        /// <summary>
        /// Empty, not null, when the Devices key is missing, because the parser falls back to an
        /// empty token sequence.
        /// </summary>
        public IEnumerable<IDevice> Devices { get; internal set; }
        /// <summary>
        /// Top-level typed elements only; nested ones hang off each element's own TypedElements,
        /// forming a tree of any depth.
        /// </summary>
        public IEnumerable<ITypedElement> TypedElements { get; internal set; }
        public IEnumerable<IOfflineComponent> OfflineComponents { get; internal set; }
        public IEnumerable<IUnsupportedComponent> UnsupportedComponents { get; internal set; }

        #endregion

        #region ProjectSettings

        /// <summary>
        /// Each flag is a nullable bool where null means the key was missing or not a plain JSON
        /// value, so callers must tell 'not stored' apart from false.
        /// </summary>
        public class ProjectSettings : IProjectSettings
        {
            #region Properties 
            public string Name { get; internal set; }
            public bool? VisualizationSettings { get; internal set; }
            public bool? AlarmSystemSettings { get; internal set; }
            public bool? LogicEditorSettings { get; internal set; }
            public bool? TimerSettings { get; internal set; }
            public bool? ScenesSettings { get; internal set; }
            public bool? DoorCommunicationSettings { get; internal set; }
            #endregion
        }
        #endregion

        #region Device

        public class Device : IDevice
        {
            #region IDevice - Properties

            public int? Id { get; internal set; }
            public string PackageId { get; internal set; }
            /// <summary>
            /// Integer reference ids; entries that are null or not plain values in the JSON are
            /// dropped rather than kept as placeholders.
            /// </summary>
            public IEnumerable<int> RefIds { get; internal set; }
            public IEnumerable<IComponent> Components { get; internal set; }
            #endregion
        }
        #endregion

        #region Component

        public class Component : IComponent
        {
            #region IComponent-Properties

            public int? Id { get; internal set; }
            public string TypeUrn { get; internal set; }
            /// <summary>
            /// Filled from the JSON Parameters object, one entry per property; the parameter named
            /// &lt;Identifier&gt; holds its array values joined with commas.
            /// </summary>
            public IEnumerable<IParameter> Parmeters { get; internal set; }
            public IEnumerable<IChannel> Channels { get; internal set; }
            public IEnumerable<IChannelRef> ChannelRefs { get; internal set; }
            public IEnumerable<IExpectedChannelRef> ExpectedChannelRefs { get; internal set; }
            public IEnumerable<ISubComponent> SubComponents { get; internal set; }
            public IEnumerable<int> RefIds { get; internal set; }
            #endregion
        }
        #endregion

        #region SubComponent

        /// <summary>
        /// Same shape as Component without ExpectedChannelRefs and SubComponents, so the nesting
        /// stops one level below a component.
        /// </summary>
        public class SubComponent : ISubComponent
        {
            #region ISubComponent-Properties

            public int? Id { get; internal set; }
            public string TypeUrn { get; internal set; }
            public IEnumerable<IParameter> Parmeters { get; internal set; }
            public IEnumerable<IChannel> Channels { get; internal set; }
            public IEnumerable<IChannelRef> ChannelRefs { get; internal set; }
            public IEnumerable<int> RefIds { get; internal set; }
            #endregion
        }
        #endregion

        #region Parameter

        /// <summary>
        /// Name comes from the JSON property name and Value from its scalar value as text; either
        /// may be null.
        /// </summary>
        public class Parameter : IParameter
        {
            #region IParameter-Properties

            public string Name { get; internal set; }
            public string Value { get; internal set; }
            #endregion
        }
        #endregion

        #region ExpectedChannelRef

        /// <summary>
        /// Filled like Parameter from one property of the ExpectedChannelRefs object, but without
        /// the special &lt;Identifier&gt; handling.
        /// </summary>
        public class ExpectedChannelRef : IExpectedChannelRef
        {
            #region IExpectedChannelRef-Properties

            public string Name { get; internal set; }
            public string Value { get; internal set; }

            #endregion
        }
        #endregion

        #region Channel

        public class Channel : IChannel
        {
            #region IChannel-Properties

            public int? Id { get; internal set; }
            public string TypeUrn { get; internal set; }
            public IEnumerable<IParameter> Parameters { get; internal set; }
            #endregion
        }
        #endregion

        #region ChannelRef

        public class ChannelRef : IChannelRef
        {
            #region IChannelRef-Properties
            public int? Id { get; internal set; }
            /// <summary>
            /// RefId is read from the JSON RefId key and Id from the Id key; each is null when
            /// absent.
            /// </summary>
            public int? RefId { get; internal set; }
            public IEnumerable<IParameter> Parameters { get; internal set; }
            #endregion
        }
        #endregion

        #region TypedElement

        public class TypedElement : ITypedElement
        {
            #region ITypedElement-Properties
            public int? Id { get; internal set; }
            public string Name { get; internal set; }
            public string LogicalName { get; internal set; }
            public int? IconId { get; internal set; }
            /// <summary>
            /// Type and SubType are converted from their string names by the enum's TypeConverter
            /// in ParserBase; an unsupported conversion gives null.
            /// </summary>
            public TypedElementTypeEnum? Type { get; internal set; }
            public TypedElementSubTypeEnum? SubType { get; internal set; }
            public IEnumerable<ITypedElement> TypedElements { get; internal set; }
            public IEnumerable<int> RefIds { get; internal set; }
            #endregion
        }
        #endregion

        #region OfflineComponent

        /// <summary>
        /// Only BusAddress and RefIds are read for an offline component.
        /// </summary>
        public class OfflineComponent : IOfflineComponent
        {
            #region IOfflineComponent-Properties

            public string BusAddress { get; internal set; }
            public IEnumerable<int> RefIds { get; internal set; }
            #endregion
        }
        #endregion

        #region UnsupportedComponent

        /// <summary>
        /// Inherits BusAddress and RefIds from OfflineComponent and adds the type name and version.
        /// </summary>
        public class UnsupportedComponent : OfflineComponent, IUnsupportedComponent
        {
            #region IUnsupportedComponent-Properties

            public string TypeName { get; internal set; }
            public string Version { get; internal set; }
            #endregion
        } 

        #endregion
    }
}
