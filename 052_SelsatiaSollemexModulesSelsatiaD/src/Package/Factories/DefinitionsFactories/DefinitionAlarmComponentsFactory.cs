using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories.DefinitionsFactories
{
    /// <summary>
    /// Turns the raw alarm components of the definitions into alarm component definitions keyed by URN, as the
    /// definitions factory does: the first entry of a URN wins, channels are keyed by type URN (a channel without one
    /// is left out), missing flags are false and a missing count is 1.
    /// </summary>
    public class DefinitionAlarmComponentsFactory : IDefinitionsSubFactory<PackageDefinitionsModel.AlarmComponent, RawDefinitionsModel.AlarmComponent>
    {
        public IDictionary<string, PackageDefinitionsModel.AlarmComponent> Create(IEnumerable<RawDefinitionsModel.AlarmComponent> rawModels, params object[] args)
        {
            var result = new Dictionary<string, PackageDefinitionsModel.AlarmComponent>();
            foreach (var rawModel in rawModels.Where(model => model.Urn != null && !result.ContainsKey(model.Urn)))
            {
                var channels = new Dictionary<string, PackageDefinitionsModel.AlarmComponentChannel>();
                foreach (var channel in (rawModel.Channels ?? new RawDefinitionsModel.AlarmComponentChannel[0]).Where(channel => channel.TypeUrn != null && !channels.ContainsKey(channel.TypeUrn)))
                {
                    channels.Add(channel.TypeUrn, new PackageDefinitionsModel.AlarmComponentChannel(channel.Name, channel.FieldType, channel.FieldHandlerName, channel.TypeUrn, channel.Enable ?? false, channel.Visible ?? false, channel.Count ?? 1));
                }

                result.Add(rawModel.Urn, new PackageDefinitionsModel.AlarmComponent(rawModel.Urn, rawModel.Name, channels.Values));
            }

            return result;
        }
    }
}
