/*
 * Decides whether a catalog device may be used and throws when it may not.
 * ThrowExceptionIfNotSupported applies three checks in order. First, every capability validator is
 * run against each sub-device's versions. Then come the firmware version validator and the
 * configuration validator. Capability and firmware exceptions are rethrown to the caller, while an
 * exception of any other type raised inside the check is logged and swallowed, so the method
 * returns as if the device were supported.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Extensions;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    /// <summary>
    /// Checks if exist unsupported data in device. Used e.g. for know if it allowed to "Pair Device"
    /// </summary>
    public class DeviceSupportService : IDeviceSupportService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceCreateAndPairOperation));

        private readonly System.Collections.Generic.IEnumerable<IDeviceCapabilityValidator> validators;
        private readonly IDeviceVersionValidator versionValidator;
        private readonly IObvobexConfigurationValidator obvobexConfigurationValidator;
        private readonly IComponentVersions componentVersions;

        public DeviceSupportService(
            System.Collections.Generic.IEnumerable<IDeviceCapabilityValidator> validators,
            IDeviceVersionValidator versionValidator,
            IObvobexConfigurationValidator obvobexConfigurationValidator,
            IComponentVersions componentVersions)
        {
            this.validators = validators;
            this.versionValidator = versionValidator;
            this.obvobexConfigurationValidator = obvobexConfigurationValidator;
            this.componentVersions = componentVersions;
        }

        /// <summary>
        /// Checks support for device specified
        /// </summary>
        /// <param name="model">Catalog device model</param>
        /// <exception cref="DeviceCapabilityValidationException">
        /// Thrown in case if device or it's sub-devices not supported for Sollemex version
        /// </exception>
        public void ThrowExceptionIfNotSupported(IPackageDeviceModel model)
        {
            try
            {
                // A device fails when any sub-device is rejected by any validator; with no
                // sub-devices or no validators this check passes, and a null SubDevices throws
                // here and lands in the general catch.
                if (model.SubDevices.Any(d => validators.Any(v => !v.Validate(d.Versions))))
                {
                    Log.ErrorFormat(
                        "Device not supported. OBVOBEX version={0}. Device [{1}]",
                        componentVersions.Obvobex,
                        model.Name);

                    throw new DeviceCapabilityValidationException(model);
                }

                if (!versionValidator.Validate(model))
                {
                    throw new FirmwareOutdatedException(model.Type,model.FirmwareVersion.ToString());
                }

                if (!obvobexConfigurationValidator.Validate(model)) {
                    // The minimum configuration version is passed as null when the model has none.
                    throw new ApplicationOutdatedException(model.Type, model.FirmwareVersion.ToString(), model.ObvobexConfigurationMinVersion?.ToShortString());
                }
            }
            catch (DeviceCapabilityValidationException)
            {
                // Rethrown unchanged so that the general catch below does not absorb it.
                throw;
            }
            catch (FirmwareOutdatedException)
            {
                // Rethrown for the same reason, keeping the firmware failure visible to callers.
                throw;
            }
            catch (Exception e)
            {
                // Logs and returns normally, so callers cannot tell this case apart from a
                // successful check.
                Log.Error($"Error on retrieving device capability! ({model})", e);
            }
        }
    }
}
