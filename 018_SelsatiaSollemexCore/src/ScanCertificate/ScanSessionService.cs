/*
 * Drives certificate scanning for a component or a physical device by bundling callbacks into a
 * ScanRequest. The initialize callback builds a JSON request from the machine name, the Obvobex
 * version, the current project name, details of the object and the stored session, and yields null
 * if any of the first four is missing. Validation and saving branch on the object's type.
 * Components go through a certificate string parameter and the component service. Devices go
 * through the device credentials service and a repository that records a change-log entry. The
 * session value is kept in IScanSessionSetting, where SaveSession writes it and DeleteSession
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Newtonsoft.Json;

namespace Selsatia.Sollemex.Core.ScanCertificate
{
    public class ScanSessionService : IScanSessionService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ScanSessionService));
        /// <summary>
        /// Turns a component's SystemType into the string sent as the JSON "type" field.
        /// </summary>
        private static readonly TypeConverter SystemTypeConverter = TypeDescriptor.GetConverter(typeof(SystemTypeEnum));

        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IComponentVersions componentVersions;
        private readonly Func<IServiceObject, ILocationInfoHelper> locationHelperCreator;
        private readonly ILocalizationService localizationService;
        private readonly IEnvironmentWrapper environmentWrapper;
        private readonly ISyriTroCertificateParameterProvider syriTroCertificateParameterProvider;
        private readonly IComponentService componentService;
        private readonly ILinkBrowserProvider linkBrowserProvider;
        private readonly IScanSessionSetting scanSessionSetting;
        private readonly IHelpProvider helpProvider;
        private readonly IDeviceCredentialsService deviceCredentialsService;
        private readonly IRepositoryFactory repositoryFactory;

        public ScanSessionService(
                ICurrentProjectProvider currentProjectProvider,
                IComponentVersions componentVersions,
                Func<IServiceObject, ILocationInfoHelper> locationHelperCreator,
                ILocalizationService localizationService,
                IEnvironmentWrapper environmentWrapper,
                ISyriTroCertificateParameterProvider syriTroCertificateParameterProvider,
                IComponentService componentService,
                ILinkBrowserProvider linkBrowserProvider,
                IScanSessionSetting scanSessionSetting,
                IHelpProvider helpProvider,
                IDeviceCredentialsService deviceCredentialsService,
                IRepositoryFactory repositoryFactory)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.componentVersions = componentVersions;
            this.locationHelperCreator = locationHelperCreator;
            this.localizationService = localizationService;
            this.environmentWrapper = environmentWrapper;
            this.syriTroCertificateParameterProvider = syriTroCertificateParameterProvider;
            this.componentService = componentService;
            this.linkBrowserProvider = linkBrowserProvider;
            this.scanSessionSetting = scanSessionSetting;
            this.helpProvider = helpProvider;
            this.deviceCredentialsService = deviceCredentialsService;
            this.repositoryFactory = repositoryFactory;
        }

        public IScanRequest CreateSessionRequest(IServiceObject componentOrDevice)
        {
            // The lambdas capture componentOrDevice, so the initialize, validate and save
            // callbacks all act on the object this request was created for.
            return new ScanRequest(
                () => this.InitializeRequest(componentOrDevice), 
                this.SaveSession,
                certificate => this.ValidateCertificate(componentOrDevice, certificate),
                certificate =>
                {
                    this.SaveCertificate(componentOrDevice, certificate);
                },
                this.DeleteSession,
                this.OpenLink,
                this.OpenHelp);
        }

        private string InitializeRequest(IServiceObject componentOrDevice)
        {
            // The null-conditional call serializes only a non-null RequestData, so a request that
            // could not be built stays null.
            return this.CreateRequest(componentOrDevice)?.Let(JsonConvert.SerializeObject);
        }

        private RequestData CreateRequest(IServiceObject componentOrDevice)
        {
            var computerName = this.environmentWrapper.GetMachineName();
            // Each value is looked up only when the previous one exists; for example, with no
            // opened project CreateRequestObject is never called and the result is null.
            var obvobexVersion = computerName != null ? this.componentVersions.Obvobex?.ToString() : null;
            var projectName = obvobexVersion != null ? this.currentProjectProvider.GetCurrentOpenedProject()?.EntityName : null;
            var reqObject = projectName != null ? this.CreateRequestObject(componentOrDevice) : null;
            // Session is not part of this check, so a request can be built with a null session.
            return computerName != null && obvobexVersion != null && projectName != null && reqObject != null 
                ? new RequestData { Session = this.CreateRequestSession(), ComputerName = computerName, ObvobexVersion = obvobexVersion, ProjectName = projectName, Object = reqObject } 
                : null;
        }

        private string CreateRequestSession()
        {
            // This is null when the stored setting is empty, as ScanSessionSetting returns it.
            string session = this.scanSessionSetting.ScanSessionData;
            return session;
        }

        private RequestObjectData CreateRequestObject(IServiceObject componentOrDevice)
        {
            // Components are matched before devices, so an object implementing both interfaces is
            // treated as a component; any other type gives null and therefore no request.
            switch (componentOrDevice)
            {
                case IComponentModelBase component:
                    return this.CreateRequestComponent(component);
                case IPhysicalDeviceModel device:
                    return this.CreateRequestDevice(device);
                default:
                    return null;
            }
        }

        private RequestObjectData CreateRequestComponent(IComponentModelBase component)
        {
            var locationInfoHelper = this.locationHelperCreator(component);
            var componentModel = new RequestObjectData
            {
                Id = component.Id.Id,
                ComponentUrn = component.TypeUrn,
                Name = component.EntityName,
                DisplayType = this.localizationService.GetPackageComponentModelAsync(component).Result?.Name
                                ?? component.TypeUrn.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault(),
                ObjectType = ScanSessionService.SystemTypeConverter.ConvertToString(component.SystemType),
                CertificateTypeIds = Array.Empty<int>(),
                LocationPath = locationInfoHelper.ParentLocations.Append(locationInfoHelper.OwnLocation)
            };

            return componentModel;
        }

        private RequestObjectData CreateRequestDevice(IPhysicalDeviceModel device)
        {
            var locationInfoHelper = this.locationHelperCreator(device);
            // The device's credential type ids are read once into an array for the payload;
            // components send an empty array instead.
            var certificateTypeIds = this.deviceCredentialsService.GetDeviceTypeIds(device).ToArray();
            var deviceModel = new RequestObjectData
            {
                Id = device.Id.Id,
                ComponentUrn = device.Type,
                Name = device.EntityName,
                DisplayType = this.localizationService.GetPackageDeviceModelAsync(device.PackageId).Result?.Name
                                ?? device.LogicalName,
                ObjectType = "device",
                CertificateTypeIds = certificateTypeIds,
                LocationPath = locationInfoHelper.ParentLocations.Append(locationInfoHelper.OwnLocation)
            };

            return deviceModel;
        }

        private void DeleteSession()
        {
            // Writing the empty string makes ScanSessionData read back as null afterwards.
            this.scanSessionSetting.Update(string.Empty);
        }

        private void SaveCertificate(IServiceObject model, string certificate)
        {
            switch (model)
            {
                case IComponentModelBase component:
                    this.SaveCertificate(component, certificate);
                    break;
                case IPhysicalDeviceModel device:
                    this.SaveCertificate(device, certificate);
                    break;
                default:
                    // For other types nothing is saved; only an error is logged, with null-safe
                    // access because model may be null.
                    Log.Error($"Failed to save certificate for '{model?.Id?.Id}' ({model?.GetType().Name}).");
                    break;
            }
        }

        private void SaveCertificate(IComponentModelBase model, string certificate)
        {
            // The certificate is stored only when the component has a string certificate
            // parameter; otherwise the call does nothing.
            if (this.syriTroCertificateParameterProvider.GetDeviceCertificateParameter(model) is IParameterStringModel parameterString)
            {
                parameterString.Value = certificate;
                this.componentService.Update(model);
            }
        }

        private void SaveCertificate(IPhysicalDeviceModel model, string certificate)
        {
            // The device's credentials are updated and saved in one repository, with a change-log
            // entry keyed by the entity name.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                model.DeviceCredentialsContent = certificate;
                repository.Update(model);
                repository.SaveChanges("ChangeLogChangedCredentialsOfDevice", new LocalizationElement(model.EntityName, false));
            }
        }

        private string ValidateCertificate(IServiceObject model, string certificate)
        {
            switch (model)
            {
                case IComponentModelBase component:
                    return this.ValidateCertificate(component, certificate);
                case IPhysicalDeviceModel device:
                    return this.ValidateCertificate(device, certificate);
                default:
                    // Other types give null, the same value the typed overloads return for a
                    // certificate they accept.
                    return null;
            }
        }

        private string ValidateCertificate(IComponentModelBase model, string certificate)
        {
            var parameterString = this.syriTroCertificateParameterProvider.GetDeviceCertificateParameter(model) as IParameterStringModel;
            // Without a string parameter any certificate is accepted; with one, a mismatch returns
            // the localized error, e.g. expression "^[0-9]+$" rejects "12a", while an unanchored
            // expression needs to match only part of the text.
            return parameterString != null && !Regex.IsMatch(certificate, parameterString.ValidityExpression)
                ? Resources.Resources.DeviceCredentialsValueIsNotValid
                : null;
        }

        private string ValidateCertificate(IPhysicalDeviceModel model, string certificate)
        {
            // The service's out error message is returned only when the credentials are rejected;
            // null means valid.
            return this.deviceCredentialsService.IsCredentialsValid(model, certificate, out string errorMessage) ? null : errorMessage;
        }

        private void SaveSession(string session)
        {
            this.scanSessionSetting.Update(session);
        }

        private void OpenLink(string url)
        {
            // Only absolute URIs are opened; relative or malformed strings are ignored without
            // error.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                this.linkBrowserProvider.Open(uri);
            }
        }
        
        private void OpenHelp(string chapter)
        {
            this.helpProvider.Show(chapter);
        }

        /// <summary>
        /// JSON payload sent at initialization; the object is serialized under "device" even when
        /// it describes a component.
        /// </summary>
        private class RequestData
        {
            [JsonProperty("session")]
            public string Session { get; internal set; }

            [JsonProperty("computerName")]
            public string ComputerName { get; internal set; }

            [JsonProperty("obvobexVersion")]
            public string ObvobexVersion { get; internal set; }

            [JsonProperty("projectName")]
            public string ProjectName { get; internal set; }

            [JsonProperty("device")]
            public RequestObjectData Object { get; internal set; }
        }

        private class RequestObjectData
        {
            [JsonProperty("id")]
            public string Id { get; internal set; }

            [JsonProperty("componentUrn")]
            public string ComponentUrn { get; internal set; }

            [JsonProperty("displayType")]
            public string DisplayType { get; internal set; }

            [JsonProperty("type")]
            public string ObjectType { get; internal set; }

            /// <summary>
            /// The JSON name is singular but holds an array of ids.
            /// </summary>
            [JsonProperty("certificateTypeId")]
            public int[] CertificateTypeIds { get; internal set; }

            [JsonProperty("name")]
            public string Name { get; internal set; }

            [JsonProperty("location")]
            public IEnumerable<string> LocationPath { get; internal set; }
        }
    }
}
