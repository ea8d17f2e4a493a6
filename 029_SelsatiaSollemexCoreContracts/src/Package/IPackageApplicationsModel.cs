using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Applications package information model.
    /// </summary>
    public interface IPackageApplicationsModel
    {
        /// <summary>
        /// Gets a list of supported ApplicationTypes.
        /// </summary>
        IEnumerable<ApplicationType> ApplicationTypes { get; }

        /// <summary>
        /// Gets the alarm application specific information.
        /// </summary>
        IPackageAlarmApplicationModel Alarm { get; }

        /// <summary>
        /// Gets the device stack application specific information.
        /// </summary>
        IPackageDeviceStackApplicationModel DeviceStack { get; }

        /// <summary>
        /// Gets the logic application specific information.
        /// </summary>
        IPackageLogicApplicationModel Logic { get; }

        /// <summary>
        /// Gets the scenes application specific information.
        /// </summary>
        IPackageScenesApplicationModel Scenes { get; }

        /// <summary>
        /// Gets the sequences application specific information.
        /// </summary>
        IPackageSequencesApplicationModel Sequences { get; }

        /// <summary>
        /// Gets the timer application specific information.
        /// </summary>
        IPackageTimerApplicationModel Timer { get; }

        /// <summary>
        /// Gets the visualization application specific information.
        /// </summary>
        IPackageVisualizationApplicationModel Visualization { get; }
    }
}
