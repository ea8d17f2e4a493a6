using System.Collections.Generic;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Model of a sub-device, bringing together parameter, slot and parameter set hosting with
    /// entity and eventing contracts.
    /// </summary>
    public interface ISubDeviceModel : IEntityModel,
                                       IServiceObject,
                                       INotifyPropertyChanged,
                                       INamedEntity,
                                       IGdsObject,
                                       ISupportSpecificEventing,
                                       IGenericParameterHostModel,
                                       ISlotHostModel,
                                       IParameterSetsHostModel
    {
        /// <summary>
        /// Gets or sets the value of the Constraints
        /// </summary>
        IDeviceConstraints DeviceConstraints { get; set; }

        /// <summary>
        /// Gets or sets the value of the VersionInformations
        /// </summary>
        IDeviceVersionInformations DeviceVersionInformation { get; set; }

        /// <summary>
        /// System type this sub-device belongs to.
        /// </summary>
        SystemTypeEnum SystemType { get; set; }

        IEnumerable<ApplicationType> ApplicationTypes { get; set; }

        /// <summary>
        /// Upper limit on data points; read-only because it is derived and not set by the user.
        /// </summary>
        int MaximumAllowedDataPoints { get; }

        /// <summary>
        /// Gets the maximum allowed number of VisuObjects in one project. 
        /// </summary>
        int FunctionsPerProjectConstraint { get; }
        /// <summary>
        /// Flags that mark this sub-device as master for visualization or features.
        /// </summary>
        bool IsVisuMaster { get; set; }
        bool IsFeatureMaster { get; set; }
    }
}
