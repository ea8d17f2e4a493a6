/*
 * Holds a device's resource limits as one get-only object per area: alarm, device stack, logic,
 * timer, scenes, sequences and visualization. The two constructors fill the same areas. The first
 * copies each value from a package applications model. The second takes the raw numbers, which is
 * how SubDeviceModelParser.ParseConstraints rebuilds the limits from XML. Alarm and Sequences
 * carry no values, and every limit is fixed at construction except ScenesPerSceneSet.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using Selsatia.Sollemex.Core.Contracts.Package;

    public class DeviceConstraints : IDeviceConstraints
    {
        /// <summary>
        /// Alarm and Sequences have no members, but still get an instance, so every area property
        /// holds an object after either constructor.
        /// </summary>
        public class DeviceConstraintAlarm : IDeviceConstraintAlarm
        {
        }

        public class DeviceConstraintDeviceStack : IDeviceConstraintDeviceStack
        {
            public DeviceConstraintDeviceStack(int dataPointsPerDevice)
            {
                this.DataPointsPerDevice = dataPointsPerDevice;
            }

            public int DataPointsPerDevice { get; }
        }

        public class DeviceConstraintLogic : IDeviceConstraintLogic
        {
            /// <summary>
            /// The argument order here is ram then flash, unlike the outer numeric constructor,
            /// which takes flash first.
            /// </summary>
            public DeviceConstraintLogic(double ram, double flash)
            {
                this.Ram = ram;
                this.Flash = flash;
            }
            public double Ram { get; }
            public double Flash { get; }
        }

        public class DeviceConstraintTimer : IDeviceConstraintTimer
        {
            public DeviceConstraintTimer(int outputDataPointsPerTimer, int switchTimesPerTimer)
            {
                this.OutputDataPointsPerTimer = outputDataPointsPerTimer;
                this.SwitchTimesPerTimer = switchTimesPerTimer;
            }

            public int OutputDataPointsPerTimer { get; }
            public int SwitchTimesPerTimer { get; }
        }

        public class DeviceConstraintScenes : IDeviceConstraintScenes
        {
            public DeviceConstraintScenes(int scenesPerSceneSet, int sceneSetDatapointsPerSceneSet, int triggerDataPointsPerSceneSet)
            {
                this.ScenesPerSceneSet = scenesPerSceneSet;
                this.SceneSetDatapointsPerSceneSet = sceneSetDatapointsPerSceneSet;
                this.TriggerDataPointsPerSceneSet = triggerDataPointsPerSceneSet;
            }

            /// <summary>
            /// This is the only limit with a setter; it is internal, so code in the same assembly
            /// can change it after construction while every other value stays as constructed.
            /// </summary>
            public int ScenesPerSceneSet { get; internal set; }
            public int SceneSetDatapointsPerSceneSet { get; }
            public int TriggerDataPointsPerSceneSet { get; }
        }

        public class DeviceConstraintSequences : IDeviceConstraintSequences
        {

        }

        public class DeviceConstraintVisualization : IDeviceConstraintVisualization
        {
            public DeviceConstraintVisualization(int functionsPerProject)
            {
                this.FunctionsPerProject = functionsPerProject;
            }
            public int FunctionsPerProject { get; }
        }

        /// <summary>
        /// Reads each value through packageModel's sub-objects, so packageModel and each of its
        /// DeviceStack, Logic, Timer, Scenes and Visualization members must be non-null or
        /// construction throws a NullReferenceException.
        /// </summary>
        public DeviceConstraints(IPackageApplicationsModel packageModel)
        {
            this.Alarm = new DeviceConstraintAlarm();
            this.DeviceStack = new DeviceConstraintDeviceStack(packageModel.DeviceStack.DataPointsPerDevice);
            this.Logic = new DeviceConstraintLogic(packageModel.Logic.Ram, packageModel.Logic.Flash);
            this.Timer = new DeviceConstraintTimer(packageModel.Timer.OutputDataPointsPerTimer, packageModel.Timer.SwitchTimesPerTimer);
            this.Scenes = new DeviceConstraintScenes(packageModel.Scenes.ScenesPerSceneSet, packageModel.Scenes.SceneSetDatapointsPerSceneSet, packageModel.Scenes.TriggerDataPointsPerSceneSet);
            this.Sequences = new DeviceConstraintSequences();
            this.Visualization = new DeviceConstraintVisualization(packageModel.Visualization.FunctionsPerProject);
        }

        public DeviceConstraints(int dataPointsPerDevice, double logicFlash, double logicRam, int outputDataPointsPerTimer, int switchTimesPerTimer, int scenesPerSceneSet, int sceneSetDatapointsPerSceneSet, int triggerDataPointsPerSceneSet, int functionsPerProject)
        {
            this.Alarm = new DeviceConstraintAlarm();
            this.DeviceStack = new DeviceConstraintDeviceStack(dataPointsPerDevice);
            this.Logic = new DeviceConstraintLogic(logicRam, logicFlash);
            this.Timer = new DeviceConstraintTimer(outputDataPointsPerTimer, switchTimesPerTimer);
            this.Scenes = new DeviceConstraintScenes(scenesPerSceneSet, sceneSetDatapointsPerSceneSet, triggerDataPointsPerSceneSet);
            this.Sequences = new DeviceConstraintSequences();
            this.Visualization = new DeviceConstraintVisualization(functionsPerProject);
        }

        /// <summary>
        /// Each area property is assigned only in a constructor, so the set of objects cannot be
        /// replaced later; only their contents can change, and only through the internal scenes
        /// setter.
        /// </summary>
        public IDeviceConstraintAlarm Alarm { get; }

        public IDeviceConstraintDeviceStack DeviceStack { get; }

        public IDeviceConstraintLogic Logic { get; }

        public IDeviceConstraintTimer Timer { get; }

        public IDeviceConstraintScenes Scenes { get; }

        public IDeviceConstraintSequences Sequences { get; }

        public IDeviceConstraintVisualization Visualization { get; }
    }
}
