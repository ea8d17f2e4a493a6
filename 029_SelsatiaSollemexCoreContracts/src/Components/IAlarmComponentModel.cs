using Selsatia.Sollemex.ConfigurationServiceClient.Attributes;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Attempts to model a generic component that may be located in a building. Uunlike the IComponentModel it allows
    /// a shorter configuration without sub components per channel.
    /// </summary>
    [ModelServiceInterface(ServiceName = ModelServices.Modeling, ModelName = ModelDescriptions.AlarmComponent)]
    public interface IAlarmComponentModel : 
        IVisualizationElementHostModel, 
        IEntityModel, 
        IServiceObject, 
        System.ComponentModel.INotifyPropertyChanged,
        INamedEntity, 
        IGdsObject,
        IOrderedModel,
        ISupportSpecificEventing
    {
        /// <summary>
        /// Read-only here, unlike the settable SystemType in IComponentModelBase.
        /// </summary>
        SystemTypeEnum SystemType { get; }
        /// <summary>
        /// Type identifier used by restriction checks and lookups by urn.
        /// </summary>
        string TypeUrn { get; set; }
        /// <summary>
        /// Set when pairing the component with physical hardware.
        /// </summary>
        string HardwareId { get; set; }
        /// <summary>
        /// Enabled and Visible are separate flags, so a component can be disabled yet still shown.
        /// </summary>
        bool Enabled { get; set; }
        bool Visible { get; set; }
    }
}
