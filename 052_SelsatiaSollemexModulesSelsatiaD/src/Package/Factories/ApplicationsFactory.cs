/*
 * Builds a package applications model from a raw applications model. Create passes each raw
 * section to its own resolver, in a fixed order. Every resolver appends an ApplicationType to one
 * shared list when its raw section is present. That list becomes ApplicationTypes. The resolvers
 * for device stack, logic, timer, scenes, sequences and visualization also set the matching
 * sub-model every time: they copy the raw limits, or fall back to zero or an empty model. Because
 * of this, those sub-models are set even when their application is absent.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    /// <summary>
    /// Stateless apart from the constant fallbacks, so one instance can serve any number of Create
    /// calls.
    /// </summary>
    public class ApplicationsFactory : IApplicationsFactory
    {
        #region Members

        /// <summary>
        /// Fallbacks for raw limits that are null; every one is zero, so a present section with a
        /// missing limit yields a zero limit instead of an error.
        /// </summary>
        private const int DefaultFunctionsPerProject = 0;
        private const int DefaultSwitchTimesPerTimer = 0;
        private const int DefaultOutputDataPointsPerTimer = 0;
        private const int DefaultScenesPerSceneSet = 0;
        private const int DefaultSceneSetDatapointsPerSceneSet = 0;
        private const int DefaultTriggerDatapointsPerSceneSet = 0;
        private const int DefaultDatapointsPerDevice = 0;
        private const int DefaultUnlicensedMaxDatapointCount = 0;
        private const double DefaultRam = 0.0;
        private const double DefaultFlash = 0.0;

        #endregion

        #region Functions

        /// <summary>
        /// applicationsModel is dereferenced directly, so it must not be null; ApplicationTypes
        /// lists the present applications in call order: Alarm, DCS, DeviceStack, Logic, Timer,
        /// Scenes, Sequences, Visu, DualTec.
        /// </summary>
        public Models.PackageApplicationsModel Create(Models.RawModels.RawApplicationsModel applicationsModel)
        {
            // Shared by every resolver below and assigned to the model only after all of them have
            // run.
            IList<ApplicationType> applications = new List<ApplicationType>();

            var packageApplicationsModel = new Models.PackageApplicationsModel();
            // Example: a raw model with only Alarm and Timer set gives ApplicationTypes [Alarm,
            // Timer], while DeviceStack, Logic, Scenes, Sequences and Visualization still get
            // default sub-models.
            ResolveAlarmApplication(packageApplicationsModel, applications, applicationsModel.Alarm); 
            ResolveDoorCommunicationSystemApplication(packageApplicationsModel, applications, applicationsModel.DoorCommunicationSystem);
            ResolveDeviceStackApplication(packageApplicationsModel, applications, applicationsModel.DeviceStack);
            ResolveLogicApplication(packageApplicationsModel, applications, applicationsModel.Logic);
            ResolveTimerApplication(packageApplicationsModel, applications, applicationsModel.Timer);
            ResolveScenesApplication(packageApplicationsModel, applications, applicationsModel.Scenes);
            ResolveSequencesApplication(packageApplicationsModel, applications, applicationsModel.Sequences);
            ResolveVisualizationApplication(packageApplicationsModel, applications, applicationsModel.Visualization);
            ResolveDualTecApplication(packageApplicationsModel, applications, applicationsModel.DualTec);
        

            packageApplicationsModel.ApplicationTypes = applications;
            return packageApplicationsModel;
        }

        /// <summary>
        /// Alarm, door communication and DualTec only record presence; none of them writes a
        /// sub-model.
        /// </summary>
        private static void ResolveAlarmApplication(Models.PackageApplicationsModel model, IList<ApplicationType> applicationTypes, Models.RawModels.RawApplicationsModel.AlarmApplication application)
        {
            if (application != null)
            {
                applicationTypes.Add(ApplicationType.Alarm);
            }
        }

        private static void ResolveDualTecApplication(Models.PackageApplicationsModel model, IList<ApplicationType> applicationTypes, Models.RawModels.RawApplicationsModel.DualTecApplication application)
        {
            if (application != null)
            {
                applicationTypes.Add(ApplicationType.DualTec);
            }
        }

        private static void ResolveDoorCommunicationSystemApplication(Models.PackageApplicationsModel model, IList<ApplicationType> applicationTypes, Models.RawModels.RawApplicationsModel.DoorCommunicationSystemApplication application)
        {
            if (application != null)
            {
                applicationTypes.Add(ApplicationType.DCS);
            }
        }

        private static void ResolveDeviceStackApplication(Models.PackageApplicationsModel model, IList<ApplicationType> applicationTypes, Models.RawModels.RawApplicationsModel.DeviceStackApplication application)
        {
            // Example: raw DataPointsPerDevice 50 with UnlicensedMaxDatapointCount null gives 50
            // and 0; a missing section gives a default-constructed sub-model instead of null.
            model.DeviceStack = application is null ? new Models.PackageApplicationsModel.DeviceStackApplication() : new Models.PackageApplicationsModel.DeviceStackApplication
            {
                DataPointsPerDevice = application.DataPointsPerDevice ?? DefaultDatapointsPerDevice,
                UnlicensedMaxDatapointCount = application.UnlicensedMaxDatapointCount ?? DefaultUnlicensedMaxDatapointCount,
            };
            // Presence is signalled only through the type list, because the sub-model above is set
            // in both cases.
            if (application != null)
            {
                applicationTypes.Add(ApplicationType.DeviceStack);
            }
        }

        private static void ResolveLogicApplication(Models.PackageApplicationsModel model, IList<ApplicationType> applicationTypes, Models.RawModels.RawApplicationsModel.LogicApplication application)
        {
            // Flash and Ram are doubles, so the fallbacks are 0.0, not integer zero.
            model.Logic = application is null ? new Models.PackageApplicationsModel.LogicApplication() : new Models.PackageApplicationsModel.LogicApplication
            {
                Flash = application.Flash ?? DefaultFlash,
                Ram = application.Ram ?? DefaultRam,
            };
            if (application != null)
            {
                applicationTypes.Add(ApplicationType.Logic);
            }
        }

        private static void ResolveTimerApplication(Models.PackageApplicationsModel model, IList<ApplicationType> applicationTypes, Models.RawModels.RawApplicationsModel.TimerApplication application)
        {
            // Same pattern as the device stack: each null timer limit falls back to zero
            // independently of the other.
            model.Timer = application is null ? new Models.PackageApplicationsModel.TimerApplication() : new Models.PackageApplicationsModel.TimerApplication
            {
                OutputDataPointsPerTimer = application.OutputDataPointsPerTimer ?? DefaultOutputDataPointsPerTimer,
                SwitchTimesPerTimer = application.SwitchTimesPerTimer ?? DefaultSwitchTimesPerTimer,
            };
            if (application != null)
            {
                applicationTypes.Add(ApplicationType.Timer);
            }
        }

        private static void ResolveScenesApplication(Models.PackageApplicationsModel model, IList<ApplicationType> applicationTypes, Models.RawModels.RawApplicationsModel.ScenesApplication application)
        {
            // All three scene limits are taken from the raw section on their own, so a partly
            // filled section mixes raw values with zeros.
            model.Scenes = application is null ? new Models.PackageApplicationsModel.ScenesApplication() : new Models.PackageApplicationsModel.ScenesApplication
            {
                SceneSetDatapointsPerSceneSet = application.SceneSetDatapointsPerSceneSet ?? DefaultSceneSetDatapointsPerSceneSet,
                ScenesPerSceneSet = application.ScenesPerSceneSet ?? DefaultScenesPerSceneSet,
                TriggerDataPointsPerSceneSet = application.TriggerDataPointsPerSceneSet ?? DefaultTriggerDatapointsPerSceneSet,
            };
            if (application != null)
            {
                applicationTypes.Add(ApplicationType.Scenes);
            }
        }

        private static void ResolveSequencesApplication(Models.PackageApplicationsModel model, IList<ApplicationType> applicationTypes, Models.RawModels.RawApplicationsModel.SequencesApplication application)
        {
            // No raw field is read here, so the sequences sub-model is always default-constructed
            // and only the type list reflects the raw section.
            model.Sequences = new Models.PackageApplicationsModel.SequencesApplication();
            if (application != null)
            {
                applicationTypes.Add(ApplicationType.Sequences);
            }
        }

        private static void ResolveVisualizationApplication(Models.PackageApplicationsModel model, IList<ApplicationType> applicationTypes, Models.RawModels.RawApplicationsModel.VisualizationApplication application)
        {
            if (application != null)
            {
                // UnlicensedMaxFunctionCount falls back to DefaultFunctionsPerProject, which is
                // zero like every other fallback.
                model.Visualization = new Models.PackageApplicationsModel.VisualizationApplication
                {
                    FunctionsPerProject = application.FunctionsPerProject ?? DefaultFunctionsPerProject,
                    UnlicensedMaxFunctionCount = application.UnlicensedMaxFunctionCount ?? DefaultFunctionsPerProject,
                };
                applicationTypes.Add(ApplicationType.Visu);
                // Returning here keeps the default assignment below from replacing the model just
                // built.
                return;
            }

            // Reached only when the visualization section is absent.
            model.Visualization = new Models.PackageApplicationsModel.VisualizationApplication();
        }

        #endregion
    }
}
