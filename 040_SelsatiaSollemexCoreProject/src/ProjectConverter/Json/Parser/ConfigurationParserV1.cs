/*
 * Turns the configuration section of a JSON project export into the Configuration model by walking
 * it top-down. Parse reads the top-level sections; each list is expanded by an iterator method
 * that calls a single-item method per child token, and those call back into list methods for
 * nested sections. All list methods are lazy iterators, so nothing below the top level is read
 * until a caller enumerates it, and enumerating twice parses twice, which means the JToken tree
 * must stay unchanged while the model is in use. A key missing from a JSON object gives an empty
 * sequence or null rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models;
using Newtonsoft.Json.Linq;

// ReSharper disable VariableHidesOuterVariable

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Parser
{
    class ConfigurationParserV1 : ParserBase, IConfigurationParser
    {
        #region TOKEN-DEFINITIONS
        /// <summary>
        /// JSON key names for scalar fields. The type URN is read from the key TypUrn, so JSON
        /// spelling it TypeUrn would leave TypeUrn null.
        /// </summary>
        private struct InformationToken
        {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string LogicalName = "LogicalName";
            public const string Type = "Type";
            public const string SubType = "SubType";
			public const string RefId = "RefId";
		    public const string PackageId = "PackageId";
            public const string TypeUrn = "TypUrn";
		    public const string BusAddress = "BusAddress";
			/// <summary>
			/// Parameter name whose value is an array of strings rather than a scalar;
			/// ParseParameter joins it with commas.
			/// </summary>
			public const string Identifier = "<Identifier>";
		}

		/// <summary>
		/// JSON key names for nested objects and arrays.
		/// </summary>
		private struct ObjectToken
		{
			public const string ProjectSettings = "ProjectSettings";
			public const string TypedElements = "TypedElements";
			public const string Devices = "Devices";
			public const string Components = "Components";
			public const string Parameters = "Parameters";
			public const string Channels = "Channels";
			public const string ChannelRefs = "ChannelRefs";
			public const string ExpectedChannelRefs = "ExpectedChannelRefs";
			public const string SubComponents = "SubComponents";
			public const string OfflineComponents = "OfflineComponents";
			public const string RefIds = "RefIds";
		}

        #endregion

		/// <summary>
		/// Returns null only for a null token; every section is read by key from that same object.
		/// </summary>
		public IConfiguration Parse(JToken configuration) => (configuration == null) ? null : new Configuration
		{
			Settings = ParseSettings(configuration[ObjectToken.ProjectSettings]),
            TypedElements = ParseTypedElements(configuration[ObjectToken.TypedElements]),
            Devices = ParseDevices(configuration[ObjectToken.Devices]),
		    OfflineComponents = ParseOfflineComponents(configuration[ObjectToken.OfflineComponents]),
        };

		/// <summary>
		/// Settings keys are matched by literal strings equal to the model's property names; a
		/// missing ProjectSettings section gives null settings rather than an object of nulls.
		/// </summary>
		IProjectSettings ParseSettings(JToken settings) => (settings == null) 
			? null 
			: new Configuration.ProjectSettings
			{
				AlarmSystemSettings = ParseBool(settings["AlarmSystemSettings"]),
				DoorCommunicationSettings = ParseBool(settings["DoorCommunicationSettings"]),
				LogicEditorSettings = ParseBool(settings["LogicEditorSettings"]),
				Name = ParseString(settings["Name"]),
				ScenesSettings = ParseBool(settings["ScenesSettings"]),
				TimerSettings = ParseBool(settings["TimerSettings"]),
				VisualizationSettings = ParseBool(settings["VisualizationSettings"])
			};

		/// <summary>
		/// Deferred: the children are enumerated only when the caller iterates, and each pass
		/// creates new TypedElement objects.
		/// </summary>
		IEnumerable<ITypedElement> ParseTypedElements(JToken typedElements)
		{
			foreach (var typedElement in typedElements?.Children() ?? JEnumerable<JToken>.Empty)
			{
				yield return ParseTypedElement(typedElement);
			}
		}

		/// <summary>
		/// Recursion through ParseTypedElements builds the element tree to whatever depth the JSON
		/// nests TypedElements, each level lazily.
		/// </summary>
		ITypedElement ParseTypedElement(JToken typedElement) => (typedElement == null) 
            ? null 
            : new Configuration.TypedElement
            {
                Id = ParseInteger(typedElement[InformationToken.Id]),
                Name = ParseString(typedElement[InformationToken.Name]),
                LogicalName = ParseString(typedElement[InformationToken.LogicalName]),
                Type = ParseType(typedElement[InformationToken.Type]),
                SubType = ParseSubType(typedElement[InformationToken.SubType]),
                RefIds = ParseRefIds(typedElement[ObjectToken.RefIds]),
                TypedElements = ParseTypedElements(typedElement[ObjectToken.TypedElements])
            };

        /// <summary>
        /// Keeps only entries that unwrap to an integer value. Example: [4, null, {}, 9] yields 4
        /// then 9; the null is dropped silently and the object with a logged warning.
        /// </summary>
        IEnumerable<int> ParseRefIds(JToken refIds)
        {
            foreach (var refId in refIds?.Children() ?? JEnumerable<JToken>.Empty)
            {
                var id = ParseInteger(refId);
                if (id.HasValue)
                {
                    yield return id.Value;
                }
            }
        }

		/// <summary>
		/// Expands the Devices array into one Device per element, lazily.
		/// </summary>
		IEnumerable<IDevice> ParseDevices(JToken devices)
		{
			foreach (var device in devices?.Children() ?? JEnumerable<JToken>.Empty)
			{
				yield return ParseDevice(device);
			}
		}

		/// <summary>
		/// Each device carries its own RefIds and a lazily parsed Components list.
		/// </summary>
		IDevice ParseDevice(JToken device) => (device == null) 
            ? null 
            : new Configuration.Device
            {
                Id = ParseInteger(device[InformationToken.Id]),
                PackageId = ParseString(device[InformationToken.PackageId]),
                RefIds = ParseRefIds(device[ObjectToken.RefIds]),
                Components = ParseComponents(device[ObjectToken.Components])
            };

		IEnumerable<IComponent> ParseComponents(JToken components)
		{
			foreach (var component in components?.Children() ?? JEnumerable<JToken>.Empty)
			{
				yield return ParseComponent(component);
			}
		}

		/// <summary>
		/// A component is the only level that reads ExpectedChannelRefs and SubComponents; a sub
		/// component stops at channels and channel refs.
		/// </summary>
		IComponent ParseComponent(JToken component) => (component == null) 
            ? null 
            : new Configuration.Component
            {
                Id = ParseInteger(component[InformationToken.Id]),
                TypeUrn = ParseString(component[InformationToken.TypeUrn]),
                Parmeters = ParseParameters(component[ObjectToken.Parameters]),
                Channels = ParseChannels(component[ObjectToken.Channels]),
                ChannelRefs = ParseChannelRefs(component[ObjectToken.ChannelRefs]),
                ExpectedChannelRefs = ParseExpectedChannelRefs(component[ObjectToken.ExpectedChannelRefs]),
                RefIds = ParseRefIds(component[ObjectToken.RefIds]),
                SubComponents = ParseSubComponents(component[ObjectToken.SubComponents])
            };    

        /// <summary>
        /// Parameters is expected as a JSON object: Children yields one JProperty per key, which is
        /// why ParseParameter takes names from GetName and values through the JProperty unwrapping
        /// in ParserBase.
        /// </summary>
        IEnumerable<IParameter> ParseParameters(JToken parameters)
        {
            foreach (var parameter in parameters?.Children() ?? JEnumerable<JToken>.Empty)
            {
                yield return ParseParameter(parameter);
            }
        }

        IParameter ParseParameter(JToken parameter)
        {
            if (parameter == null) return null;

            var name = GetName(parameter);
            // The <Identifier> parameter carries a string array. Example: "<Identifier>": ["a",
            // "b"] becomes a Parameter whose Value is "a,b".
            if (name.Equals(InformationToken.Identifier))
            {
                return new Configuration.Parameter
                {
                    Name = name,
                    Value = string.Join(",", ParseStringArray(parameter))
                };
            }
            else
            {
                // Any other parameter keeps its scalar value as text; a nested object or array
                // gives a null Value and a logged warning.
                return new Configuration.Parameter
                {
                    Name = name,
                    Value = ParseString(parameter)
                };
            }
        }    

        IEnumerable<IChannel> ParseChannels(JToken channels)
        {
            foreach (var channel in channels?.Children() ?? JEnumerable<JToken>.Empty)
            {
                yield return ParseChannel(channel);
            }
        }

        /// <summary>
        /// Channels read Id, TypeUrn and their own Parameters object.
        /// </summary>
        IChannel ParseChannel(JToken channel) => (channel == null)
            ? null
            : new Configuration.Channel
            {
                Id = ParseInteger(channel[InformationToken.Id]),
                TypeUrn = ParseString(channel[InformationToken.TypeUrn]),
                Parameters = ParseParameters(channel[ObjectToken.Parameters])
            };

        IEnumerable<IChannelRef> ParseChannelRefs(JToken channelRefs)
        {
            foreach (var channelRef in channelRefs?.Children() ?? JEnumerable<JToken>.Empty)
            {
                yield return ParseChannelRef(channelRef);
            }
        }

        /// <summary>
        /// RefId is a single integer, separate from the RefIds arrays read at other levels.
        /// </summary>
        IChannelRef ParseChannelRef(JToken channelRef) => (channelRef == null)
            ? null
            : new Configuration.ChannelRef
            {
                Id = ParseInteger(channelRef[InformationToken.Id]),
                RefId = ParseInteger(channelRef[InformationToken.RefId]),
                Parameters = ParseParameters(channelRef[ObjectToken.Parameters])
            };

        IEnumerable<IExpectedChannelRef> ParseExpectedChannelRefs(JToken expectedChannelRefs)
        {
            foreach (var expectedChannelRef in expectedChannelRefs?.Children() ?? JEnumerable<JToken>.Empty)
            {
                yield return ParseExpectedChannelRef(expectedChannelRef);
            }
        }

        /// <summary>
        /// Same name and value extraction as a parameter, but without the &lt;Identifier&gt; array
        /// case, so an array value becomes null with a warning.
        /// </summary>
        IExpectedChannelRef ParseExpectedChannelRef(JToken expectedChannelRef) => (expectedChannelRef == null)
            ? null 
            : new Configuration.ExpectedChannelRef
            {
                Name = GetName(expectedChannelRef),
                Value = ParseString(expectedChannelRef)
            };

        IEnumerable<ISubComponent> ParseSubComponents(JToken subComponents)
        {
            foreach (var subComponent in subComponents?.Children() ?? JEnumerable<JToken>.Empty)
            {
                yield return ParseSubComponent(subComponent);
            }
        }

        /// <summary>
        /// Unlike a component, no ExpectedChannelRefs or nested SubComponents are read here.
        /// </summary>
        ISubComponent ParseSubComponent(JToken subComponent) => (subComponent == null) 
            ? null 
            : new Configuration.SubComponent
            {
                Id = ParseInteger(subComponent[InformationToken.Id]),
                TypeUrn = ParseString(subComponent[InformationToken.TypeUrn]),
                Parmeters = ParseParameters(subComponent[ObjectToken.Parameters]),
                Channels = ParseChannels(subComponent[ObjectToken.Channels]),
                ChannelRefs = ParseChannelRefs(subComponent[ObjectToken.ChannelRefs]),
                RefIds = ParseRefIds(subComponent[ObjectToken.RefIds])
            };

        IEnumerable<IOfflineComponent> ParseOfflineComponents(JToken offlineComponents)
        {
            foreach (var offlineComponent in offlineComponents?.Children() ?? JEnumerable<JToken>.Empty)
            {
                yield return ParseOfflineComponent(offlineComponent);
            }
        }

        /// <summary>
        /// Offline components read only BusAddress and RefIds; a non-null token yields the base
        /// OfflineComponent type, never UnsupportedComponent.
        /// </summary>
        IOfflineComponent ParseOfflineComponent(JToken offlineComponent) =>
            (offlineComponent == null)
            ? null
            : new Configuration.OfflineComponent
            {
                BusAddress = ParseString(offlineComponent[InformationToken.BusAddress]),
                RefIds = ParseRefIds(offlineComponent[ObjectToken.RefIds])
            };
    }
}
