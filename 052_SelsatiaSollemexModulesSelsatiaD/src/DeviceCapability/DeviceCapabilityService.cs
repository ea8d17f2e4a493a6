/*
 * Builds a device capability from the device's metadata files and checks it against the registered
 * validators. The metadata comes either from the device itself through IGdsConfigApi or from the
 * device catalog. Each parser fetches its own file from the metadata and fills one shared, fresh
 * capability object. The IsSupported methods throw when validation fails, and the device-id
 * version also throws when the device cannot be reached; all other errors are logged and
 * swallowed. The Get methods log failures and return a default capability instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.DeviceCapability;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCapability
{
    public class DeviceCapabilityService : IDeviceCapabilityService
    {
        private static readonly log4net.ILog Log =
            EnUsLogManager.GetLogger(typeof(DeviceCapabilityService));

        private readonly IGdsConfigApi gdsConfigApi;
        private readonly IDeviceCatalogService catalogService;
        private readonly IEnumerable<IDeviceCapabilityXmlFileParser> parsers;
        private readonly IList<IDeviceCapabilityValidator> validators;
        private readonly IComponentVersions componentVersions;

        public DeviceCapabilityService(IGdsConfigApi gdsConfigApi, IDeviceCatalogService catalogService, IEnumerable<IDeviceCapabilityXmlFileParser> parsers, IEnumerable<IDeviceCapabilityValidator> validators, IComponentVersions componentVersions)
        {
            this.componentVersions = componentVersions;
            this.gdsConfigApi = gdsConfigApi;
            this.catalogService = catalogService;
            this.parsers = parsers;
            // The validators are copied into a list once, so the repeated Any checks do not
            // re-enumerate the injected sequence. The parsers are enumerated anew on each load.
            this.validators = validators.ToList();
        }

        /// <summary>
        /// The catch order matters. A validation failure is rethrown as is. A connection failure is
        /// logged and rethrown. Any other exception is only logged, so the caller sees the device
        /// as supported.
        /// </summary>
        public void IsSupported(IDiscoveredDeviceModel model)
        {
            try
            {
                var capability = GetInternal(model.Uid);
                ThrowOnValidateFailed(model, capability);
            }
            catch (DeviceCapabilityValidationException)
            {
                throw;
            }
            catch (CanNotConnectToDeviceException ex)
            {
                Log.Error(string.Format("Device meta data informations could not be read from device! ({0})", model), ex);
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("Error on retrieving device capability! ({0})", model), ex);
            }
        }

        /// <summary>
        /// The catalog path has no special handling for connection errors; every exception except a
        /// validation failure is logged and swallowed.
        /// </summary>
        public void IsSupported(IDeviceCatalogItemModel model)
        {
            try
            {
                var capability = GetInternal(model);
                ThrowOnValidateFailed(model, capability);
            }
            catch (DeviceCapabilityValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("Error on retrieving device capability! ({0})", model), ex);
            }
        }

        public IDeviceCapability Get(string deviceId)
        {
            try
            {
                return GetInternal(deviceId);
            }
            catch (CanNotConnectToDeviceException ex)
            {
                Log.Error(string.Format("Device meta data informations could not be read from device! ({0})", deviceId), ex);
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("Error on retrieving device capability! ({0})", deviceId), ex);
            }
            return new global::Selsatia.Sollemex.Core.Device.DeviceCapability(); //use default
        }

        public IDeviceCapability Get(IDeviceCatalogItemModel model)
        {
            try
            {
                return GetInternal(model);
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("Error on retrieving device capability from device catalog! ({0})", model), ex);
            }
            return new global::Selsatia.Sollemex.Core.Device.DeviceCapability();
        }

        private IDeviceCapability GetInternal(IDeviceCatalogItemModel model)
        {
            // The metadata is disposed right after parsing, so every parser has to finish reading
            // its file inside this block.
            using (var metaData = catalogService.GetMetaData(model))
            {
                return LoadDeviceCapability(metaData);
            }
        }
        private IDeviceCapability GetInternal(string deviceId)
        {
            // This uses the two-argument overload with an empty path, not the single-argument
            // overload, which passes "DeviceDefinition\\".
            using (var metaData = gdsConfigApi.GetDeviceMetaData(deviceId, string.Empty))
            {
                return LoadDeviceCapability(metaData);
            }
        }

        private void ThrowOnValidateFailed(IDeviceInfo model, IDeviceCapability capability)
        {
            // Validation fails as soon as any validator returns false. With no validators, or a
            // null capability, nothing is thrown.
            if (capability != null && validators.Any() && validators.Any(v => !v.Validate(capability)))
            {
                LogNotSupported(model);
                throw new DeviceCapabilityValidationException(model);
            }
        }

        private IDeviceCapability LoadDeviceCapability(IDeviceMetaData metaData)
        {
            IDeviceCapability result = new global::Selsatia.Sollemex.Core.Device.DeviceCapability();

            // A parser whose file is missing from the metadata is skipped, so that part of the
            // capability keeps its default values.
            foreach (var parser in parsers)
            {
                var document = metaData.GetFile(parser.FileName);
                if (document != null) parser.ParseDocument(document, result);
            }
            return result;
        }

        private void LogNotSupported(IDeviceInfo model)
        {
            Log.ErrorFormat("Device not supported. OBVOBEX version={0}. Device [{1}]", componentVersions.Obvobex, model);
        }
    }
}
