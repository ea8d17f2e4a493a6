using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Commissioning
{
    /// <summary>
    /// Validation service.
    /// </summary>
    internal class ValidationServiceLogic : IValidationService
    {
        private readonly IEnumerable<IValidator> validatorList;
        private readonly IDeviceSpecificValidationService deviceSpecificValidationService;
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationServiceLogic"/> class.
        /// </summary>
        /// <param name="validators">List of validators.</param>
        /// <param name="deviceSpecificValidationService">Device specific validation logic.</param>
        /// <param name="currentProjectProvider">Current project provider</param>
        public ValidationServiceLogic(IEnumerable<IValidator> validators, IDeviceSpecificValidationService deviceSpecificValidationService, ICurrentProjectProvider currentProjectProvider)
        {
            this.deviceSpecificValidationService = deviceSpecificValidationService;
            this.currentProjectProvider = currentProjectProvider;
            this.validatorList = validators;
        }

        public async Task<IValidationResult> ValidateAsync(bool executeDeviceSpecificValidators = true)
        {
            // Device-specific validators are never run here, whatever the default of
            // ValidateAsync; only the general validators contribute messages.
            return new ValidationResult(await CollectMessages(executeDeviceSpecificValidators).ConfigureAwait(false));
        }

        public async Task<IValidationResult> ValidateInternal()
        {
            return new ValidationResult(await CollectMessages(false).ConfigureAwait(false));
        }

        private async Task<IEnumerable<ValidationMessage>> CollectMessages(bool executeDeviceSpecificValidators)
        {
            List<ValidationMessage> result = new List<ValidationMessage>();
            // With no open project the flag falls back to false, so only validators that accept
            // non-SyriTro projects run.
            bool isSyriTro = this.currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false;
            // Each validator is run and read in turn; messages keep the order of the injected
            // validator list, followed by any device-specific messages.
            foreach (IValidator validator in validatorList.Where(vldtr => vldtr.CanValidate(isSyriTro)))
            {
                validator.Validate();
                result.AddRange(validator.Messages);
            }

            // The device-specific service is awaited before its Messages are read, because
            // ValidateAsync clears and refills that same list.
            if (executeDeviceSpecificValidators)
            {
                await deviceSpecificValidationService.ValidateAsync().ConfigureAwait(false);
                result.AddRange(deviceSpecificValidationService.Messages);
            }

            return result;
        }

        /// <summary>
        /// Contains all validation results.
        /// </summary>
        internal class ValidationResult : IValidationResult
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ValidationResult"/> class. Copies the validation result into the instance.
            /// </summary>
            /// <param name="messages">List of validation messages.</param>
            public ValidationResult(IEnumerable<ValidationMessage> messages)
            {
                // The messages are copied into an array once, so later changes to the source
                // sequence do not alter this result or its flags.
                this.Messages = messages.ToArray();
                // This check reads Level on each message without a null guard, unlike the error
                // check below, so a null entry in the sequence fails here.
                this.HasWarnings = this.Messages.Any(message => ErrorLevel.Warning.Equals(message.Level));
                this.HasErrors = this.Messages.Any(validationMessage => ErrorLevel.Error.Equals(validationMessage?.Level));
            }

            /// <summary>
            /// Gets a value indicating whether the validation produced at least one warning.
            /// </summary>
            public bool HasWarnings { get; }

            /// <summary>
            /// Gets a value indicating whether the validation produced at least one error.
            /// </summary>
            public bool HasErrors { get; }

            /// <summary>
            /// Gets the validation messages.
            /// </summary>
            public ValidationMessage[] Messages { get; }
        }

        /// <summary>
        /// Device specific validation service.
        /// </summary>
        internal class DeviceSpecificValidationService : IDeviceSpecificValidationService
        {
            private readonly IDevicesCollectionProvider devicesCollectionProvider;
            private readonly IEnumerable<Func<IPhysicalDeviceModel, IValidatorAsync>> deviceSpecificValidators;
            private readonly IList<ValidationMessage> messages;

            /// <summary>
            /// Initializes a new instance of the <see cref="DeviceSpecificValidationService"/> class.
            /// </summary>
            /// <param name="devices">The devices.</param>
            /// <param name="createValidator">A map of validator type to list of device specific validators.</param>
            /// <param name="messages">Validation messages.</param>
            public DeviceSpecificValidationService(IDevicesCollectionProvider devices, Autofac.Features.Indexed.IIndex<ValidatorBase.ValidatorTypeEnum, IEnumerable<Func<IPhysicalDeviceModel, IValidatorAsync>>> createValidator, IList<ValidationMessage> messages)
            {
                // Only the validator factories registered under DeviceSpecificValidator are used;
                // each factory builds a fresh validator for one device.
                this.deviceSpecificValidators = createValidator[ValidatorBase.ValidatorTypeEnum.DeviceSpecific];
                this.devicesCollectionProvider = devices;
                // A null list is replaced by a new one, so Messages is never null. An injected
                // list is shared, and its contents change on every run.
                this.messages = messages ?? new List<ValidationMessage>();
            }

            /// <inheritdoc />
            public IEnumerable<ValidationMessage> Messages => this.messages;

            /// <inheritdoc />
            public async Task ValidateAsync()
            {
                // Messages from an earlier run are dropped first, so the list only ever holds the
                // results of the latest run.
                this.messages.Clear();
                // A null device collection counts as empty, and the run then finishes with no
                // messages. ToArray takes a snapshot before the awaits below.
                var pairedDevices =
                    this.devicesCollectionProvider.GetAllPairedDevices()?.ToArray() ?? Array.Empty<IPhysicalDeviceModel>();
                foreach (var physicalDevice in pairedDevices)
                {
                    // Validators run one at a time, device by device, so messages arrive grouped
                    // per device in factory order.
                    foreach (var validator in this.deviceSpecificValidators.Select(createValidator =>
                        createValidator.Invoke(physicalDevice)))
                    {
                        (await validator.ValidateAsync().ConfigureAwait(false)).ForEach(messages.Add);
                    }
                }
            }
        }
    }
}
