/*
 * Converts between a ParameterSets XML element and a parameter sets model, handing each
 * ParameterSet child to the single-set parser given at construction. Parse builds a new model
 * through the creator delegate and Serialize writes a model back out. Update merges XML into an
 * existing model by matching each child's Set attribute against the sets' keys, so matching set
 * objects stay in the collection and are updated in place.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;


namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterSetsModelParser : IParameterSetsModelParser
    {
        private readonly IParameterSetModelParser parameterSetModelParser;
        private readonly Func<IParameterSetsModel> parameterSetsModelCreator;


        public ParameterSetsModelParser(IParameterSetModelParser parameterSetModelParser, Func<IParameterSetsModel> parameterSetsModelCreator)
        {
            this.parameterSetModelParser = parameterSetModelParser;
            this.parameterSetsModelCreator = parameterSetsModelCreator;
        }


        public IParameterSetsModel Parse(XElement parameterSetsXml)
        {
            // The root check compares only the local name, so a ParameterSets element in any
            // namespace passes, while its children are taken only from the configuration
            // namespace; null or any other element gives null.
            if (parameterSetsXml?.Name.LocalName.Equals("ParameterSets") != true)
                return null;

            var parameterSetEntries = parameterSetsXml.Elements(XmlNamespace.Configuration + "ParameterSet").ToArray();
            if (parameterSetEntries != null)
            {
                // Children that the single-set parser returns null for are dropped, so the model
                // can hold fewer sets than the XML has ParameterSet elements.
                var parameterSets = parameterSetEntries.Select(parameterSetModelParser.Parse).Where(parameterSet => parameterSet != null).ToArray();
                if (parameterSets != null)
                {
                    var parameterSetsModel = parameterSetsModelCreator();

                    parameterSets.ForEach(parameterSetsModel.Add);

                    return parameterSetsModel;
                }
            }

            return new ParameterSetsModel();
        }

        /// <summary>
        /// A null model yields an empty ParameterSets element; the evaluated usages are handed to
        /// each set's serializer.
        /// </summary>
        public XElement Serialize(IParameterSetsModel parameterSetsModel, params IEvaluatedParameterUsage[] evaluatedParameter)
        {
            return new XElement(
                XmlNamespace.Configuration + "ParameterSets",
                parameterSetsModel?.Select(parameterSet => parameterSetModelParser.Serialize(parameterSet, evaluatedParameter)).ToArray<object>() ?? new object[0]
            );
        }

        public void Update(IParameterSetsModel parameterSetsModel, XElement parameterSetsXml)
        {
            if (parameterSetsXml?.Name.LocalName.Equals("ParameterSets") != true)
                return;

            // Only children with a Set attribute take part; a Set value that appears twice makes
            // ToDictionary throw, as duplicate keys in the model do below.
            var updatedEntries = parameterSetsXml.Elements(XmlNamespace.Configuration + "ParameterSet")
                .Select(parameterSetXml => new { Key = parameterSetXml.Attribute("Set")?.Value, Xml = parameterSetXml })
                .Where(entry => entry.Key != null).ToDictionary(entry => entry.Key, entry => entry.Xml);
            if (updatedEntries != null)
            {
                var existingEntries = parameterSetsModel.ToDictionary(entry => entry.Key, entry => entry);
                if (existingEntries != null)
                {
                    // Example: the model has A and B and the XML has B and C, so A is removed, B
                    // is updated in place from its XML, and C is parsed and added.
                    var removedEntries = existingEntries.Where(entry => !updatedEntries.ContainsKey(entry.Key)).Select(entry => entry.Value).ToArray();
                    var modifiedEntries = updatedEntries.Where(entry => existingEntries.ContainsKey(entry.Key))
                        .ToDictionary(entry => existingEntries[entry.Key], entry => entry.Value);
                    var newEntries = updatedEntries.Where(entry => !existingEntries.ContainsKey(entry.Key)).Select(entry => entry.Value).ToArray();

                    // All three groups are built into arrays or dictionaries before any change, so
                    // removing from the model does not disturb their enumeration.
                    removedEntries.ForEach(entry => parameterSetsModel.Remove(entry));
                    modifiedEntries.ForEach(entry => parameterSetModelParser.Update(entry.Key, entry.Value));
                    newEntries.Select(parameterSetModelParser.Parse).Where(parameterSet => parameterSet != null).ForEach(parameterSetsModel.Add);
                }
            }
        }
    }
}
