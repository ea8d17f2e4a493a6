/*
 * Contract for turning a configuration JSON token into the IConfiguration model.
 */
using Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Models;
using Newtonsoft.Json.Linq;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Parser
{
    public interface IConfigurationParser
    {
        IConfiguration Parse(JToken project);
    }
}
