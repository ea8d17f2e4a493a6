using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories.DefinitionsFactories
{
    /// <summary>
    /// Turns the raw value types of the definitions into value definitions keyed by URN; an entry without URN is left
    /// out and the first entry of a URN wins.
    /// </summary>
    public class DefinitionValueTypesFactory : IDefinitionsSubFactory<IValueDefinition, RawDefinitionsModel.Value>
    {
        public IDictionary<string, IValueDefinition> Create(IEnumerable<RawDefinitionsModel.Value> rawModels, params object[] args)
        {
            var result = new Dictionary<string, IValueDefinition>();
            foreach (var rawModel in rawModels.Where(model => !string.IsNullOrWhiteSpace(model.Urn) && !result.ContainsKey(model.Urn)))
            {
                result.Add(rawModel.Urn, new PackageDefinitionsModel.ValueDefinition { Urn = rawModel.Urn, Name = rawModel.Name, Description = rawModel.Description });
            }

            return result;
        }
    }
}
