using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    /// <summary>
    /// Applications model holding the supported applications of a device
    /// </summary>
    public class RawApplicationsModel
    {
        /// <summary>
        /// Requirements for the Alarm application
        /// </summary>
        public AlarmApplication Alarm { get; internal set; }
        /// <summary>
        /// Requirements for the Door communication system application
        /// </summary>
        public DoorCommunicationSystemApplication DoorCommunicationSystem { get; internal set; }
        /// <summary>
        /// Requirements for the DeviceStack application
        /// </summary>
        public DeviceStackApplication DeviceStack { get; internal set; }
        /// <summary>
        /// Requirements for the Logic application
        /// </summary>
        public LogicApplication Logic { get; internal set; }
        /// <summary>
        /// Requirements for the Timer application
        /// </summary>
        public TimerApplication Timer { get; internal set; }
        /// <summary>
        /// Requirements for the Scenes application
        /// </summary>
        public ScenesApplication Scenes { get; internal set; }
        /// <summary>
        /// Requirements for the Sequences application
        /// </summary>
        public SequencesApplication Sequences { get; internal set; }
        /// <summary>
        /// Requirements for the Visualization application
        /// </summary>
        public VisualizationApplication Visualization { get; internal set; }
        /// <summary>
        /// Requirements for the DualTec x50 application
        /// </summary>
        public DualTecApplication DualTec { get; internal set; }

        /// <summary>
        /// Requirements for the Alarm application
        /// </summary>
        public class AlarmApplication
        {
        }

        /// <summary>
        /// Requirements for the DualTec application
        /// </summary>
        public class DualTecApplication
        {            
        }

        /// <summary>
        /// Requirements for the Door communication system application
        /// </summary>
        public class DoorCommunicationSystemApplication
        {
        }

        /// <summary>
        /// Requirements for the DeviceStack application
        /// </summary>
        public class DeviceStackApplication
        {
            /// <summary>
            /// Maximum number of datapoints per device - default AMK limit
            /// (Only as reference - see ApplicationServer.IniMaxDataPointsPerDevice)
            /// </summary>
            public int? DataPointsPerDevice { get; internal set; }
            /// <summary>
            /// Maximum datapoints count allowed without any license
            /// </summary>
            public int? UnlicensedMaxDatapointCount { get; internal set; }
        }

        /// <summary>
        /// Requirements for the Logic application
        /// </summary>
        public class LogicApplication
        {
            /// <summary>
            /// RAM space demanded by LE-ST code
            /// </summary>
            public double? Ram { get; internal set; }
            /// <summary>
            /// Flash space demanded by LE-ST code
            /// </summary>
            public double? Flash { get; internal set; }
        }

        /// <summary>
        /// Requirements for the Timer application
        /// </summary>
        public class TimerApplication
        {
            /// <summary>
            /// Default value for Output datpoint per Timer (16)
            /// </summary>
            public int? OutputDataPointsPerTimer { get; internal set; }
            /// <summary>
            /// Default value for Switchtimes per Timer (8)
            /// </summary>
            public int? SwitchTimesPerTimer { get; internal set; }
        }

        /// <summary>
        /// Requirements for the Scenes application
        /// </summary>
        public class ScenesApplication
        {
            /// <summary>
            /// Default value for Scenes per SceneSet (8)
            /// </summary>
            public int? ScenesPerSceneSet { get; internal set; }
            /// <summary>
            /// Default value for SceneSet Datapoints per SceneSet (1)
            /// </summary>
            public int? SceneSetDatapointsPerSceneSet { get; internal set; }
            /// <summary>
            /// Default value for Snap Datapoints per SceneSet (4)
            /// </summary>
            // ReSharper disable once IdentifierTypo
            public int? TriggerDataPointsPerSceneSet { get; internal set; }
        }

        /// <summary>
        /// Requirements for the Sequences application
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public class SequencesApplication
        {
        }

        /// <summary>
        /// Requirements for the Visualization application
        /// </summary>
        public class VisualizationApplication
        {
            /// <summary>
            /// Default value for virtual functions per project (128)
            /// </summary>
            public int? FunctionsPerProject { get; internal set; }
            /// <summary>
            /// Maximum virtual functions count allowed without any license
            /// </summary>
            public int? UnlicensedMaxFunctionCount { get; internal set; }
        }

    }
}
