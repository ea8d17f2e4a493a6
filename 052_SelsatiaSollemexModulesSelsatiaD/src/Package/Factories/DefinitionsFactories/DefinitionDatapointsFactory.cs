using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories.DefinitionsFactories
{
    /// <summary>
    /// Turns the raw data points of the definitions into data point definitions keyed by URN, linked to the value
    /// definitions and sub type definitions given as arguments; an entry without URN is left out, the first entry of a
    /// URN wins and an unknown value type or sub type stays null.
    /// </summary>
    public class DefinitionDatapointsFactory : IDefinitionsSubFactory<IDataPointDefinition, RawDefinitionsModel.DataPoint>
    {
        public IDictionary<string, IDataPointDefinition> Create(IEnumerable<RawDefinitionsModel.DataPoint> rawModels, params object[] args)
        {
            var values = args.OfType<IDictionary<string, IValueDefinition>>().FirstOrDefault() ?? new Dictionary<string, IValueDefinition>();
            var subtypes = args.OfType<IDictionary<string, ISubtypeDefinition>>().FirstOrDefault() ?? new Dictionary<string, ISubtypeDefinition>();
            var result = new Dictionary<string, IDataPointDefinition>();
            foreach (var rawModel in rawModels.Where(model => !string.IsNullOrWhiteSpace(model.Urn) && !result.ContainsKey(model.Urn)))
            {
                result.Add(rawModel.Urn, new PackageDefinitionsModel.DataPoint
                {
                    Urn = rawModel.Urn,
                    Name = rawModel.Name,
                    Description = rawModel.Description,
                    Value = rawModel.ValueTypeUrn != null && values.TryGetValue(rawModel.ValueTypeUrn, out var value) ? value : null,
                    Subtype = rawModel.ValueSubtypeUrn != null && subtypes.TryGetValue(rawModel.ValueSubtypeUrn, out var subtype) ? subtype : null
                });
            }

            return result;
        }
    }
}
