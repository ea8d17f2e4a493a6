/*
 * Collects per-application settings for a package. It holds a list of application types plus one
 * model for each application: alarm, device stack, logic, scenes, sequences, timer and
 * visualization. Each nested class implements the matching package interface and carries only
 * numeric limits. The alarm and sequences models carry no members at all. Setters are internal, so
 * instances are filled within this assembly and read-only elsewhere.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

using System.Collections.Generic;


namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    public class PackageApplicationsModel : IPackageApplicationsModel
    {
        /// <summary>
        /// Has no members; an instance can still be assigned to Alarm, which needs an object of the
        /// interface type.
        /// </summary>
        public class AlarmApplication : IPackageAlarmApplicationModel
        {
        }

        /// <summary>
        /// Carries two integer limits for the device stack: data points per device and an
        /// unlicensed maximum datapoint count.
        /// </summary>
        public class DeviceStackApplication : IPackageDeviceStackApplicationModel
        {
            public int DataPointsPerDevice { get; internal set; }

            public int UnlicensedMaxDatapointCount { get; internal set; }
        }

        /// <summary>
        /// Ram and Flash are doubles, so they can hold fractional amounts, unlike the integer
        /// limits of the other applications.
        /// </summary>
        public class LogicApplication : IPackageLogicApplicationModel
        {
            public double Ram { get; internal set; }

            public double Flash { get; internal set; }
        }

        /// <summary>
        /// All three limits are counted per scene set: scenes, scene-set datapoints and trigger
        /// datapoints.
        /// </summary>
        public class ScenesApplication : IPackageScenesApplicationModel
        {
            public int ScenesPerSceneSet { get; internal set; }

            public int SceneSetDatapointsPerSceneSet { get; internal set; }

            public int TriggerDataPointsPerSceneSet { get; internal set; }
        }

        /// <summary>
        /// Has no members, like AlarmApplication.
        /// </summary>
        public class SequencesApplication : IPackageSequencesApplicationModel
        {
        }

        /// <summary>
        /// Both limits apply to each timer: output data points and switch times.
        /// </summary>
        public class TimerApplication : IPackageTimerApplicationModel
        {
            public int OutputDataPointsPerTimer { get; internal set; }

            public int SwitchTimesPerTimer { get; internal set; }
        }

        /// <summary>
        /// Carries two integer limits: functions per project and an unlicensed maximum function
        /// count.
        /// </summary>
        public class VisualizationApplication : IPackageVisualizationApplicationModel
        {
            public int FunctionsPerProject { get; internal set; }

            public int UnlicensedMaxFunctionCount { get; internal set; }
        }

        /// <inheritdoc />
        public IEnumerable<ApplicationType> ApplicationTypes { get; internal set; }

        /// <inheritdoc />
        public IPackageAlarmApplicationModel Alarm { get; internal set; }

        /// <inheritdoc />
        public IPackageDeviceStackApplicationModel DeviceStack { get; internal set; }

        /// <inheritdoc />
        public IPackageLogicApplicationModel Logic { get; internal set; }

        /// <inheritdoc />
        public IPackageScenesApplicationModel Scenes { get; internal set; }

        /// <inheritdoc />
        public IPackageSequencesApplicationModel Sequences { get; internal set; }

        /// <inheritdoc />
        public IPackageTimerApplicationModel Timer { get; internal set; }

        /// <inheritdoc />
        public IPackageVisualizationApplicationModel Visualization { get; internal set; }
    }
}
