/*
 * Combines the channelview contract with parameter, visualization and ordering host contracts into
 * the persisted model of a device function.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// Represents persistent data of a device-function.
    /// </summary>
    public interface IFunctionModel : IChannelviewModel, IParameterHostBaseModel, IParameterSetsHostModel, IGenericParameterHostModel, IOrderedModel, IVisualizationElementHostModel
    {        
        string FullName { get; set; }

        /// <summary>
        /// Read-only here; change it through SetDefaultIcon.
        /// </summary>
        string DefaultIcon { get; }

        void SetDefaultIcon(string value); 
    }
}
