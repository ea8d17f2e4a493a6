/*
 * Builds progress-weighting coefficients for commissioning steps, each kind of step getting its
 * own fixed weight through the injected coefficient factory. The nested coefficient type records
 * the step, its weight, a device id and a progress group, and reports to a per-device progress
 * provider when it is added to a group and when its group step finishes. The device id lives on
 * the shared inner factory and is copied into each coefficient when it is created, so it has to be
 * set before Create is called.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Logging;
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class DeviceCommissioningProgressWeightingFactory : IDeviceCommissioningProgressWeightingFactory
    {
        private readonly IProgressWeightingCoefficientFactory factory;

        public DeviceCommissioningProgressWeightingFactory(IProgressWeightingCoefficientFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Writes the device id onto the injected factory itself, not onto this object, so any
        /// other holder of the same factory instance also creates coefficients for this device from
        /// now on.
        /// </summary>
        public DeviceCommissioningProgressWeightingFactory(string deviceId, IProgressWeightingCoefficientFactory factory) : this(factory)
        {
            this.factory.DeviceId = deviceId;
        }


        /// <summary>
        /// Callers that pass no weight get 0.1, the same value CreateDefault uses.
        /// </summary>
        public IProgressWeightingCoefficient Create(IStep step, double coefficient = .1)
        {
            return factory.Create(coefficient, step);
        }

        public IProgressWeightingCoefficient CreateValidation(IStep step)
        {
            return factory.Create(1, step);
        }

        public IProgressWeightingCoefficient CreateDeviceSpecificValidation(IStep step)
        {
            return factory.Create(2, step);
        }

        public IProgressWeightingCoefficient CreateCommissioning(IStep step)
        {
            return factory.Create(1, step);
        }

        public IProgressWeightingCoefficient CreateUserDataMerge(IStep step)
        {
            return factory.Create(2.5, step);
        }

        public IProgressWeightingCoefficient CreateSetDataToDevice(IStep step)
        {
            return factory.Create(1, step);
        }

        public IProgressWeightingCoefficient CreateGenerateData(IStep<GenerationResult> step)
        {
            return factory.Create(1, step);
        }

        public IProgressWeightingCoefficient CreateSaveChanges(IStep step)
        {
            return factory.Create(0.2, step);
        }

        public IProgressWeightingCoefficient CreateDataPackage(IStep<Stream> step)
        {
            return factory.Create(.5, step);
        }

        /// <summary>
        /// The weights only matter relative to one another: an upload of 31 counts as 310 default
        /// steps of 0.1, and a firmware update or maintenance wait of 200 counts as 2000 of them.
        /// </summary>
        public IProgressWeightingCoefficient CreateUploadCommissioningStream(IStep step)
        {
            return factory.Create(31, step);

        }

        public IProgressWeightingCoefficient CreateUploadDeviceSettings(IStep step)
        {
            return factory.Create(10, step);
        }

        public IProgressWeightingCoefficient CreateSaveProjectBackup(IStep step)
        {
            return factory.Create(16, step);
        }

        public IProgressWeightingCoefficient CreateClearAppData(IStep step)
        {
            return factory.Create(5, step);
        }

        public IProgressWeightingCoefficient CreateFirmwareUpdate(IStep step)
        {
            return factory.Create(200, step);
        }

        public IProgressWeightingCoefficient CreateWaitForMaintenance(IStep step)
        {
            return factory.Create(200, step);
        }

        public IProgressWeightingCoefficient CreateDefault(IStep step)
        {
            return factory.Create(0.1, step);
        }

        /// <summary>
        /// Holds one step's weight and group membership; its Step and DeviceId are filled in by the
        /// factory's object initializer before any group method can be called.
        /// </summary>
        internal class ProgressWeightingCoefficient : IProgressWeightingCoefficient, IWeakEventListenerHost, IGroupProgress
        {
            private readonly ICommissioningProgressProviderFactory progressProviderFactory;

            public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();


            public ProgressWeightingCoefficient(ICommissioningProgressProviderFactory progressProviderFactory)
            {
                this.progressProviderFactory = progressProviderFactory;

            }

            public string Description { get; private set; }

            public double Coefficient { get; set; }

            public IStep Step { get; set; }

            public string DeviceId { get; set; }

            /// <summary>
            /// Private and set only by AddStepToProgressGroup; until that method runs it holds the
            /// enum's zero value.
            /// </summary>
            CommissioningProgressGroupEnum ProgressGroup { get; set; }

            public IProgressWeightingCoefficient SetDescription(string value)
            {
                Description = value;
                return this;
            }

            /// <summary>
            /// Stores the group and registers the step with that device's progress provider, but
            /// reading Step and DeviceId here means both must already be set. A null provider
            /// factory or a null provider turns the registration into a no-op, while the group is
            /// still recorded. Returns this so that calls can be chained after SetDescription.
            /// </summary>
            public IProgressWeightingCoefficient AddStepToProgressGroup(CommissioningProgressGroupEnum groupName)
            {
                ProgressGroup = groupName;
                progressProviderFactory?.GetOrCreate(DeviceId)?.Add(groupName, Step);
                return this;
            }

            /// <summary>
            /// Marks this step finished within the group saved by AddStepToProgressGroup, looking
            /// up the provider again by DeviceId; with a null provider nothing is reported.
            /// </summary>
            public void UpdateProgressGroup()
            {
                var provider = progressProviderFactory.GetOrCreate(DeviceId);
                provider?.FinishProgressGroupStep(ProgressGroup, Step);
            }

            public override string ToString()
            {
                return $"{nameof(ProgressWeightingCoefficient)} + {Step} of {ProgressGroup}: {Description}";
            }
        }
    }
}
