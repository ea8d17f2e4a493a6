using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Base for a component configuration model for operational and programming processes of the Sollemex system.
    /// </summary>
    public interface IComponentModelBase: IParameterSetsHostModel, ISlotHostModel, IGenericParameterHostModel, IVisualizationElementHostModel, IOrderedModel
    {
        /// <summary>
        /// Settable here, unlike the read-only SystemType of IAlarmComponentModel.
        /// </summary>
        SystemTypeEnum SystemType { get; set; }
        /// <summary>
        /// Type identifier used to find the matching package component.
        /// </summary>
        string TypeUrn { get; set; }
        string FieldHandlerName { get; set; }
        string InstallerNotes { get; set; }
    }
}
