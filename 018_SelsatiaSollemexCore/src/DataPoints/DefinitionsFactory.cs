using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using SysPath = System.IO.Path;

namespace Selsatia.Sollemex.Core.DataPoints
{
	/// <summary>
    /// Creates Definitions.
	/// Only one object should be created for the whole application.
    /// </summary>
	public class DefinitionsFactory : IDefinitionsFactory
	{
		/// <summary>
		/// Holds the cached result of BuiltInDefinitions; it stays null until that property is
		/// first read.
		/// </summary>
		private IDefinitions builtInDefinitions;

		/// <summary>
        /// A pure deserialisieren from "Definitions.xml" file from Selsatia.Sollemex.Core folder.
		/// The return value is cached.
        /// </summary>
		public IDefinitions BuiltInDefinitions
		{
			get
			{
				if (this.builtInDefinitions == null)
				{

					// The file is looked up next to this assembly, not in the current working
					// directory.
					string file = SysPath.Combine(SysPath.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Definitions.xml");
					// XElement.Load throws if the file is missing or is not well-formed XML. In
					// that case nothing is cached and the next read tries again.
					this.builtInDefinitions = Create(XElement.Load(file));
				}

                return this.builtInDefinitions;
			}
		}

		/// <summary>
        /// Create dictionaries from the definitions XML file.
        /// </summary>
		public IDefinitions Create(params XElement[] definitionsXml)
		{
			Definitions definitions = new Definitions();
			// Every XML root must be read in full before inheritance runs, because a channel's
			// base channel may be defined in a different root.
			this.DirectDeserialize(definitionsXml, definitions);

			this.EstablishChannelInheritance(definitions);

			// Callers get the logging wrapper, so a failed lookup is logged and returns null
			// instead of reaching Definitions directly.
			return new LoggingAspect(definitions);
		}

		private static Definitions.ChannelTemplate CreateChannel(XElement baseChannelXml)
		{
			// A missing urn, baseTypeUrn or channelName gives null. A missing read or write index
			// gives 0.
			return new Definitions.ChannelTemplate
			{
				Urn = (string)baseChannelXml.Element("urn"),
				BaseTypeUrn = (string)baseChannelXml.Element("baseTypeUrn"),
				EntityName = (string)baseChannelXml.Element("channelName"),
				DefaultReadIndex = (int?)baseChannelXml.Element("defaultReadIndex") ?? 0,
				DefaultWriteIndex = (int?)baseChannelXml.Element("defaultWriteIndex") ?? 0
			};
		}

		private void AddAllDataPointsToChannel(Definitions.ChannelTemplate channel, XElement channelXml)
		{
			// Descendants also picks up dataPoint elements nested deeper than direct children of
			// the channel.
			foreach (XElement xml in channelXml.Descendants("dataPoint"))
			{
				Definitions.DataPointTemplate dataPoint = new Definitions.DataPointTemplate();
				this.InitializeDataPointFromXml(dataPoint, xml);

				channel.AddDataPoint(dataPoint);
			}
		}

        /// <summary>
        /// Copy the information of all DataPoints from parentChannel to the DataPoints of child, which have an equivalent index.
        /// </summary>
		private void AddDataPointInformationFromParent(Definitions.ChannelTemplate parentChannel, Definitions.ChannelTemplate child)
		{
			foreach (Definitions.DataPointTemplate parentDataPoint in parentChannel.DataPoints)
			{
				// Matching is by Index only. Only the first child data point with that index
				// receives the parent's information.
				Definitions.DataPointTemplate childDataPoint = child.DataPoints.FirstOrDefault(dp => dp.Index == parentDataPoint.Index);

				if (childDataPoint != null)
				{
					childDataPoint.AddInformationFrom(parentDataPoint);
				}
			}
		}

        /// <summary>
        /// Copy all DataPoints from parentChannel to child.
        /// </summary>
		private void AddDataPointsFromParent(Definitions.ChannelTemplate parentChannel, Definitions.ChannelTemplate child)
		{
			foreach (Definitions.DataPointTemplate parentDataPoint in parentChannel.DataPoints)
			{
				// A parent data point is copied only when the child has no data point with the
				// same index, so the child's own definition wins.
				if (child.DataPoints.All(dp => dp.Index != parentDataPoint.Index))
				{
					child.AddDataPoint(parentDataPoint);
				}
			}
		}

        /// <summary>
        /// Replaces all channels of the hierarchy in the definitions.
		/// After the inheritance, the channels are fully populated with DataPoints.
		/// This means, they can be used directly.
        /// </summary>
        private void AddFullyPopulatedChannelsToDictionary(IList<IList<Definitions.ChannelTemplate>> hierarchy, Definitions definitions)
		{
			foreach (IList<Definitions.ChannelTemplate> channelsAtLevel in hierarchy)
			{
				foreach (Definitions.ChannelTemplate channelTemplateAtLevel in channelsAtLevel)
				{
					definitions.ReplaceChannel(channelTemplateAtLevel);
				}
			}
		}

        /// <summary>
        /// Within the channel hierarchy, a channel can have ancestors and descendants.
        /// Since not all channels might reference each other directly (especially those of level 0),
        /// every channel is put at a certain level based on how many ancestors it has.
        /// Thus, a "level" describes how far a channel is removed from the generation of level 0 channels.
        /// All channels are sorted in a collection at their respective position inside a collection.
        /// This collection contains those inner collections at hierarchy positions 0 - "maxLevel".
        /// "maxLevel" is the number of hierarchy levels and a constant.
        /// </summary>
		private IList<IList<Definitions.ChannelTemplate>> CreateEvolutions(Definitions definitions)
		{
			// Inheritance chains are limited to 100 levels (0 to 99). A channel at depth 100 or
			// more makes the indexer throw ArgumentOutOfRangeException.
			const int maxLevel = 100;

			IList<IList<Definitions.ChannelTemplate>> evolutions = new List<IList<Definitions.ChannelTemplate>>(maxLevel);
			for (int i = 0; i < maxLevel; i++)
			{
				evolutions.Add(new List<Definitions.ChannelTemplate>());
			}

			foreach (Definitions.ChannelTemplate channel in definitions.Channels)
			{
				// For example, A has no base, B's base is A and C's base is B. A goes to level 0,
				// B to level 1 and C to level 2.
				int arrayPosition = this.GetDerivationLevel(channel, definitions, 0);
				evolutions[arrayPosition].Add(channel);
			}

			return evolutions;
		}

		private void DirectDeserialize(XElement[] definitionsXml, Definitions definitions)
		{

            foreach (XElement xml in definitionsXml)
			{
				// Subtypes
				foreach (Definitions.Subtype subtype in this.GetSubTypes(xml))
				{
					// Subtypes, values and data points are added root by root, in the order the
					// roots were passed in.
					definitions.AddSubtype(subtype);
				}

				// Values
				this.GetValues(xml).Foreach(definitions.AddValue);

				// DataPoints
				this.GetDataPoints(xml).ForEach(definitions.AddDataPoint);

				// ChannelTemplates
				this.LoadChannelTemplates(xml, definitions);
			}
		}

        /// <summary>
        /// Calculates the Generation of each channel, creating a list with the same amount of collections, one for each level.
        /// Throughout each level the channel data from the previous level is copied to a channel with the proper urn.
        /// </summary>
		private void EstablishChannelInheritance(Definitions definitions)
		{
			IList<IList<Definitions.ChannelTemplate>> evolutions = this.CreateEvolutions(definitions);
			// This must run before the replacement step, so the dictionary receives channels that
			// already carry their inherited data points.
			this.InheritPropertiesToNextGeneration(evolutions);
			this.AddFullyPopulatedChannelsToDictionary(evolutions, definitions);
		}

		private IEnumerable<Definitions.DataPoint> GetDataPoints(XElement definitionsXml)
		{
		    XElement element = definitionsXml.Element("dataPoints");
			if (element == null)
			{
				// A root without a dataPoints element adds nothing. The enumeration is lazy, so
				// the elements are only read while the caller iterates.
				yield break;
			}

			foreach (XElement xml in element.Elements("dataPoint"))
			{
				Definitions.DataPoint dataPoint = Definitions.DataPoint.DataPointFactory.Create(xml);
				yield return dataPoint;
			}
		}

        /// <summary>
        /// returns the ancestry level.
        /// </summary>
		private int GetDerivationLevel(Definitions.ChannelTemplate channelTemplate, Definitions definitions, int depth)
		{
            // The recursion follows baseTypeUrn until a channel has none. Each step adds 1 to the
            // depth.
            string baseTypeUrn = channelTemplate.BaseTypeUrn;
			if (string.IsNullOrEmpty(baseTypeUrn))
			{
				return depth;
			}

			return this.GetDerivationLevel(definitions.GetChannelTemplate(baseTypeUrn), definitions, ++depth);
		}

		private IEnumerable<Definitions.Subtype> GetSubTypes(XElement definitionsXml)
		{
		    XElement subtypesElement = definitionsXml.Element("subtypes");
			if (subtypesElement == null)
			{
				yield break;
			}

			foreach (XElement xml in subtypesElement.Elements("subtype"))
			{
				Definitions.Subtype subtype = Definitions.Subtype.SubtypeFactory.Create(xml);
				yield return subtype;
			}
		}

		private IEnumerable<Definitions.Value> GetValues(XElement definitionsXml)
		{
		    XElement valuesElement = definitionsXml.Element("values");
		    if (valuesElement == null)
			{
				yield break;
			}

			foreach (XElement xml in valuesElement.Elements("value"))
			{
				Definitions.Value value = Definitions.Value.ValueFactory.Create(xml);
				yield return value;
			}
		}

		private void InheritPropertiesToNextGeneration(IList<IList<Definitions.ChannelTemplate>> hierarchy)
		{
			for (int i = 0; i < hierarchy.Count; ++i)
			{
				// Level 0 channels have no base channel, so there is nothing to inherit.
				if (i == 0)
				{
					continue;
				}

				foreach (Definitions.ChannelTemplate channel in hierarchy[i])
				{
					// Levels are filled from low to high, so the parent already holds everything
					// inherited from its own ancestors. By construction the parent sits exactly
					// one level lower, which is why First is used on level i - 1.
					Definitions.ChannelTemplate parentChannel = hierarchy[i - 1].First(c => c.Urn == channel.BaseTypeUrn);
					this.AddDataPointsFromParent(parentChannel, channel);
					// Missing points are copied first, so every index the parent has exists in the
					// child when the information is merged.
					this.AddDataPointInformationFromParent(parentChannel, channel);
				}
			}
		}

		private void InitializeDataPointFromXml(Definitions.DataPointTemplate dataPointTemplate, XElement dataPointXml)
		{
		    // Each element that is absent leaves the template's current value unchanged.
		    XElement eventElement = dataPointXml.Element("event");
		    if (eventElement != null)
			{
				dataPointTemplate.Event = eventElement.Value;
			}

		    XElement mandatoryElement = dataPointXml.Element("mandatory");
		    if (mandatoryElement != null)
			{
				dataPointTemplate.Mandatory = mandatoryElement.Value;
			}

		    XElement nameElement = dataPointXml.Element("dataPointName");
		    if (nameElement != null)
			{
				dataPointTemplate.Name = nameElement.Value;
			}

		    XElement readElement = dataPointXml.Element("read");
		    if (readElement != null)
			{
				dataPointTemplate.Read = readElement.Value;
			}

		    XElement writeElement = dataPointXml.Element("write");
		    if (writeElement != null)
			{
				dataPointTemplate.Write = writeElement.Value;
			}

		    XElement typeUrnElement = dataPointXml.Element("dataPointTypeUrn");
		    if (typeUrnElement != null)
			{
				dataPointTemplate.TypeUrn = typeUrnElement.Value;
			}

		    XElement indexElement = dataPointXml.Element("index");
			if (indexElement != null)
			{
				// XmlConvert throws FormatException or OverflowException when the text is not a
				// valid Int32.
				dataPointTemplate.Index = XmlConvert.ToInt32(indexElement.Value);
			}
		}

		private void LoadChannelTemplates(XElement definitionsXml, Definitions definitions)
		{
			// Descendants also finds channels nested anywhere inside the root.
			foreach (XElement xml in definitionsXml.Descendants("channel"))
			{
			    Definitions.ChannelTemplate channelTemplate = CreateChannel(xml);
				// The first channel seen with a given urn wins, including across roots. Later
				// duplicates are skipped, data points and all.
				if (definitions.ContainsChannel(channelTemplate.Urn))
				{
					continue;
				}

				this.AddAllDataPointsToChannel(channelTemplate, xml);
				definitions.AddChannel(channelTemplate);
			}
		}

        /// <summary>
        /// Add logging to all interface methods
        /// </summary>
        private class LoggingAspect : IDefinitions
        {
            private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            private readonly Definitions definitions;

            public LoggingAspect(Definitions definitions)
            {
                this.definitions = definitions;
            }

            public IEnumerable<Definitions.ChannelTemplate> Channels
            {
                get
                {
                    return this.definitions.Channels;
                }
            }

            public Definitions.ChannelTemplate GetChannelTemplate(string typeUrn)
            {
                // The existence check comes first, so an unknown urn is logged and returns null
                // instead of going to Definitions.
                if (!this.definitions.ContainsChannel(typeUrn))
                {
                    Log.Error(string.Format("The definitions file does not contain the requested channel with urn '{0}'", typeUrn));
                    return null;
                }

                return this.definitions.GetChannelTemplate(typeUrn);
            }

            public Definitions.DataPoint GetDataPoint(string urn)
            {
                if (!this.definitions.ContainsDataPoint(urn))
                {
                    Log.Error(string.Format("The definitions file does not contain the requested data point with urn '{0}'", urn));
                    return null;
                }

                return this.definitions.GetDataPoint(urn);
            }

            public Definitions.DataPoint GetDataPoint(Definitions.DataPointTemplate dataPoint)
            {
                // The lookup is by the template's TypeUrn, so a missing type is logged the same
                // way as a direct urn lookup.
                return this.GetDataPoint(dataPoint.TypeUrn);
            }
            public IEnumerable<Definitions.DataPoint> GetDataPointCollection()
            {
                return this.definitions.GetDataPointCollection();
            }

            public IEnumerable<Definitions.Subtype> GetSubTypeCollection()
            {
                return this.definitions.GetSubTypeCollection();
            }

            public Definitions.Value GetValueType(string urn)
            {
                if (!this.definitions.ContainsValue(urn))
                {
                    Log.Error(string.Format("The definitions file does not contain the requested value with urn '{0}'", urn));
                    return null;
                }

                return this.definitions.GetValueType(urn);
            }

            public Definitions.Value GetValueType(Definitions.DataPoint dataPoint)
            {
                return this.GetValueType(dataPoint.ValueTypeUrn);
            }

            public IEnumerable<Definitions.Value> GetValueTypeCollection()
            {
                return this.definitions.GetValueTypeCollection();
            }
        }
	}
}
