/*
 * Checks the components of every DualTec sub-device in the project and reports problems as
 * validation messages. ValidateInternal opens one repository, collects the DualTec sub-devices of
 * all physical devices and gathers their components. It then checks each component's channel
 * connections and its device certificate, which may be empty, fail the parameter's validity
 * expression, or be reused by another component. After the loop it compares the summed
 * power-supply output with the summed consumption. It raises a project-wide error when every
 * component that has a certificate parameter has an empty or invalid one. Each message shares one
 * header and navigates either to the component or to the building root.
 */
using Autofac.Features.AttributeFilters;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Modules.SyriTro.Validator
{
    class ComponentValidator : ValidatorBase, IValidator
    {
        IObservableCollection<ValidationMessage> IValidator.Messages => base.Messages;


        /// <summary>
        /// Consumption assumed for a component whose consumption parameter is missing, blank or not
        /// an integer.
        /// </summary>
        private const int DefaultComponentPowerConsumption = 20;
        /// <summary>
        /// Default fallback of GetNumericValue, so a missing power output or sub-device consumption
        /// counts as zero.
        /// </summary>
        private const int DefaultDevicePowerConsumption = 0;


        /// <summary>
        /// Parameter set names looked up in a component's ParameterSetsModel: the certificate is
        /// read from the first, the power values from the second.
        /// </summary>
        private const string DTController = "DTController";
        private const string KNXPowerSupply = "KNXPowerSupply";


        /// <summary>
        /// Parameter keys inside those sets.
        /// </summary>
        private const string DeviceCertificate = "component.DeviceCertificate";
        private const string PowerOutput = "component.MaxOutputCurrent";
        private const string PowerConsumption = "component.MaxPowerConsumption";

        /// <summary>
        /// Matched against both Key and Id of sub-device parameters, without the component prefix.
        /// </summary>
        private const string DevicePowerConsumption = "MaxPowerConsumption";


        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IComponentService componentService;
        private readonly IDualTecInformationService informationService;
        private readonly IDualTecConnectionService connectionService;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;


        public ComponentValidator(IRepositoryFactory repositoryFactory, IDevicesCollectionProvider devicesCollectionProvider, IComponentService componentService, IDualTecInformationService informationService, IDualTecConnectionService connectionService, IBuildingStructureExtractor buildingStructureExtractor)
        {
            this.repositoryFactory = repositoryFactory;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.componentService = componentService;
            this.informationService = informationService;
            this.connectionService = connectionService;
            this.buildingStructureExtractor = buildingStructureExtractor;
        }


        /// <summary>
        /// Shared header of every message this validator adds.
        /// </summary>
        private static string Header => Resources.Resources.ProjectValidationComponentParameters;


        protected override void ValidateInternal()
        {
            // The repository is disposed when the block ends, so every lookup, including the
            // connection checks, has to happen inside it.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                // Both lists are materialized once because they are iterated several times: per
                // component for duplicates and again for the power sums. A null result becomes an
                // empty array.
                ISubDeviceModel[] syriTroSubDevices = GetSyriTroDevices(repository)?.ToArray() ?? System.Array.Empty<ISubDeviceModel>();
                IComponentModel[] components = GetComponents(repository, syriTroSubDevices)?.ToArray() ?? System.Array.Empty<IComponentModel>();

                // These counters feed the check after the loop. Only components that have a
                // certificate parameter are counted, and a duplicate alone does not count as
                // faulty.
                int componentWithCertificateCount = 0;
                int faultyCertificatesCount = 0;
                foreach (IComponentModel component in components)
                {
                    if (TryFindConnectionIssue(component, repository))
                    {
                        ValidationMessage connectionIssue = CreateValidationMessage(ErrorLevel.Warning, Resources.Resources.ProjectValidationComponentConnectionMissing, component);
                        Add(connectionIssue);
                    }

                    IParameterModel certificateParameter = GetDeviceCertificateParameter(component);


                    // A component without a DTController certificate parameter skips every
                    // certificate check and is left out of both counters.
                    if (certificateParameter != null)
                    {
                        componentWithCertificateCount++;
                        string certificateValue = certificateParameter.ValueString;
                        // A parameter that is not a string parameter gets an empty pattern, which
                        // TryFindInvalidCertificate treats as invalid for any non-empty value.
                        string validationExpression = (certificateParameter as IParameterStringModel)?.ValidityExpression ?? string.Empty;

                        // A blank value is only a warning. The invalid check, which is an error,
                        // is reached only by non-blank values, so no component gets both messages.
                        if (TryFindEmptyCertificate(certificateValue))
                        {
                            faultyCertificatesCount++;
                            ValidationMessage missingCertificate = CreateValidationMessage(ErrorLevel.Warning, Resources.Resources.ProjectValidationComponentCertificateMissing, component);
                            Add(missingCertificate);
                        }
                        else if (TryFindInvalidCertificate(certificateValue, validationExpression))
                        {
                            faultyCertificatesCount++;
                            ValidationMessage invalidCertificate = CreateValidationMessage(ErrorLevel.Error, Resources.Resources.ProjectValidationComponentCertificateInvalid, component);
                            Add(invalidCertificate);
                        }

                        // The duplicate check runs whatever the result above. When two components
                        // both hold valid certificates that are equal after normalizing, each of
                        // them gets its own message.
                        IComponentModel[] otherComponents = AllComponentsExceptOfGiven(component, components)?.ToArray();
                        if (otherComponents != null && TryFindMultipleCertificates(certificateValue, otherComponents))
                        {
                            ValidationMessage doubleCertificate = CreateValidationMessage(ErrorLevel.Error, Resources.Resources.ProjectValidationComponentCertificateMultiUsage, component);
                            Add(doubleCertificate);
                        }
                    }
                }

                // Checked once for the whole project, not per power supply.
                if (TryFindUnderpoweredPowerSupplies(syriTroSubDevices, components, out int powerOutput, out int powerConsumption))
                {
                    ValidationMessage underpoweredPowerSupply = CreateValidationMessage(ErrorLevel.Warning, powerConsumption, powerOutput);
                    Add(underpoweredPowerSupply);
                }

                // Fires when all certificate-bearing components are faulty, for example 3 of 3.
                // The count check keeps it quiet when no component has a certificate parameter.
                if (componentWithCertificateCount == faultyCertificatesCount && componentWithCertificateCount > 0)
                {
                    ValidationMessage missingCertificate = CreateValidationMessage(ErrorLevel.Error, Resources.Resources.ProjectValidationComponentCertificatesMissing);
                    Add(missingCertificate);
                }
            }
        }

        /// <summary>
        /// Flattens the sub-devices of every physical device and keeps those whose ApplicationTypes
        /// include DualTec. A null ApplicationTypes compares unequal to true and is excluded.
        /// </summary>
        private IEnumerable<ISubDeviceModel> GetSyriTroDevices(IRepository repository)
        {
            return devicesCollectionProvider.GetAllPhysicalDevices()
                .SelectMany(physicalDevice => devicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(physicalDevice, device => device.ApplicationTypes?.Contains(ApplicationType.DualTec) == true, repository));
        }

        /// <summary>
        /// Concatenates the components that the component service returns for each sub-device, in
        /// sub-device order.
        /// </summary>
        private IEnumerable<IComponentModel> GetComponents(IRepository repository, params ISubDeviceModel[] syriTroSubDevices)
        {
            return syriTroSubDevices
                .SelectMany(dualTecSubDevice => componentService.GetComponents(dualTecSubDevice, repository));
        }

        /// <summary>
        /// The component's entity name is formatted into the template as argument 0, and the
        /// navigation path leads to the component by its Id.
        /// </summary>
        private ValidationMessage CreateValidationMessage(ErrorLevel errorLevel, string messageTemplate, IComponentModel faultyComponent)
        {
            string message = string.Format(messageTemplate, faultyComponent.EntityName);
            return new ValidationMessage(Header, errorLevel, message, CreateNavigationSteps(faultyComponent.Id));
        }

        /// <summary>
        /// Formats the total consumption into the power message and navigates to the building root.
        /// </summary>
        private ValidationMessage CreateValidationMessage(ErrorLevel errorLevel, int powerConsumption, int powerOutput)
        {
            string message = string.Format(Resources.Resources.ProjectValidationComponentPowerConsumtion, powerConsumption);
            return new ValidationMessage(Header, errorLevel, message, CreateNavigationSteps().ToArray());
        }

        /// <summary>
        /// The template is used as the message text without formatting.
        /// </summary>
        private ValidationMessage CreateValidationMessage(ErrorLevel errorLevel, string messageTemplate)
        {
            return new ValidationMessage(Header, errorLevel, messageTemplate, CreateNavigationSteps().ToArray());
        }

        /// <summary>
        /// Navigation path from the building root to the given object, in the ProjectCheck context.
        /// </summary>
        private IEnumerable<Core.Contracts.Navigation.INavigationRequest> CreateNavigationSteps(IIdObject involvedObject)
        {
            return buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(involvedObject, "ProjectCheck");
        }

        private IEnumerable<Core.Contracts.Navigation.INavigationRequest> CreateNavigationSteps()
        {
            return buildingStructureExtractor.GetNavigationRequestToBuildingRoot("ProjectCheck");
        }

        /// <summary>
        /// True when the component has at least one channel but none of its sensor or actuator
        /// channels has a connected consumer. A component with null or no channels is never
        /// reported. One whose channels are all neither sensor nor actuator is always reported,
        /// because the filtered set is empty.
        /// </summary>
        private bool TryFindConnectionIssue(IComponentModel component, IRepository repository)
        {
            IChannelModel[] componentChannels = componentService.GetChannels(component, null)?.ToArray();

            return componentChannels != null
                && componentChannels.Any()
                && !componentChannels.Where(IsDualTecComponentChannel)
                    .Any(channel => IsConnected(channel, repository));
        }

        /// <summary>
        /// Null, empty and whitespace-only values all count as missing.
        /// </summary>
        private bool TryFindEmptyCertificate(string certificateValue)
        {
            return string.IsNullOrWhiteSpace(certificateValue);
        }

        /// <summary>
        /// A non-empty value is invalid when there is no pattern or the value does not match it.
        /// Regex.IsMatch finds a match anywhere in the value unless the pattern anchors itself.
        /// </summary>
        private bool TryFindInvalidCertificate(string certificateValue, string validationPattern)
        {
            return !string.IsNullOrEmpty(certificateValue)
                && (string.IsNullOrEmpty(validationPattern) || !Regex.IsMatch(certificateValue, validationPattern));
        }

        /// <summary>
        /// Both sides are normalized, so "AB-12" and "ab12" count as the same certificate. A null
        /// value never matches.
        /// </summary>
        private bool TryFindMultipleCertificates(string certificateValue, params IComponentModel[] otherComponents)
        {
            string certificateComparable = CreateCertificateValue(certificateValue);
            if (certificateComparable != null)
            {
                string[] usedCertificates = GetCertificates(otherComponents)?.ToArray();

                if (usedCertificates != null)
                {
                    return usedCertificates.Contains(certificateComparable);
                }
            }
            return false;
        }

        /// <summary>
        /// Lowercases with the current culture and removes hyphens, so "A1-B2-C3" becomes "a1b2c3".
        /// </summary>
        private static readonly Func<string?, string?> CreateCertificateValue = origin => origin?.ToLower().Replace("-", string.Empty);

        /// <summary>
        /// Output is the sum of each component's output-current value. Consumption is each
        /// component's consumption value, 20 when unusable, plus each sub-device's value. Example:
        /// three components, one with output 100 and none with consumption, give output 100 and
        /// consumption 60. Sub-devices adding 50 make 110 &gt; 100, which raises the warning.
        /// Enumerable.Sum throws OverflowException if a total leaves the int range.
        /// </summary>
        private bool TryFindUnderpoweredPowerSupplies(IEnumerable<ISubDeviceModel> syriTroDevices, IEnumerable<IComponentModel> components, out int powerOutput, out int powerConsumption)
        {
            IComponentModel[]? allComponents = components?.ToArray();

            if (allComponents != null && allComponents.Any())
            {
                powerOutput = allComponents.Select(component => GetNumericValue(GetPowerOutputParameter(component)?.ValueString)).Sum();
                powerConsumption = allComponents.Select(component => GetNumericValue(GetPowerConsumptionParameter(component)?.ValueString, DefaultComponentPowerConsumption)).Sum();
            }
            else
            {
                powerOutput = 0;
                powerConsumption = 0;
            }
            // Added even when there are no components, so then any positive sub-device consumption
            // exceeds the zero output and raises the warning.
            powerConsumption += syriTroDevices.Select(device => GetNumericValue(GetPowerConsumptionParameter(device)?.ValueString)).Sum();

            // Strictly less, so equal totals pass.
            return powerOutput < powerConsumption;
        }

        /// <summary>
        /// A channel counts when the information service classes it as a sensor or an actuator.
        /// </summary>
        private bool IsDualTecComponentChannel(IChannelModel channel)
        {
            return informationService.IsSensor(channel) || informationService.IsActuator(channel);
        }

        /// <summary>
        /// Connected when at least one consumer returned by the connection service is not excluded
        /// by the ignore predicate that the same call hands back. A null collection means not
        /// connected.
        /// </summary>
        private bool IsConnected(IChannelModel channel, IRepository repository)
        {
            Predicate<ISlotConnectableChannel> ignore;
            IObservableCollection<ISlotConnectableChannel> connectedConsumerChannels = connectionService.GetConnectedConsumers(channel, repository, out ignore);
            if (connectedConsumerChannels == null) return false;

            return ((System.Collections.Generic.IEnumerable<Selsatia.Sollemex.Core.Contracts.Channel.ISlotConnectableChannel>)connectedConsumerChannels)
                .Any(connectable => !ignore(connectable));
        }

        /// <summary>
        /// Drops every entry whose Id equals the given component's Id.
        /// </summary>
        private IEnumerable<IComponentModel> AllComponentsExceptOfGiven(IComponentModel givenComponent, params IComponentModel[] allComponents)
        {
            return allComponents.Where(component => !component.Id.Equals(givenComponent.Id));
        }

        /// <summary>
        /// Yields the normalized certificate of each component whose certificate is a string
        /// parameter with a non-null value matching its non-null validity expression. Certificates
        /// that fail this are never reported as duplicates.
        /// </summary>
        private IEnumerable<string?> GetCertificates(params IComponentModel[] components)
        {
            foreach (IComponentModel component in components)
            {
                IParameterModel parameter = GetDeviceCertificateParameter(component);
                if (parameter is IParameterStringModel stringParameter)
                {
                    string? value = stringParameter.ValueString;
                    string? validationExpression = stringParameter.ValidityExpression;
                    if (value != null && validationExpression != null && Regex.IsMatch(value, validationExpression))
                    {
                        yield return CreateCertificateValue(value);
                    }
                }
            }
        }

        /// <summary>
        /// The null-conditional access yields null when the component has no parameter sets or no
        /// DTController set.
        /// </summary>
        private IParameterModel GetDeviceCertificateParameter(IComponentModel component)
        {
            return component.ParameterSetsModel?[DTController]?[DeviceCertificate];
        }

        /// <summary>
        /// Returns defaultValue for null, blank or non-integer text, parsed with the invariant
        /// culture. NumberStyles.Integer allows surrounding spaces and a sign, so " -5 " gives -5,
        /// while "1.5" or "1,000" fall back to the default.
        /// </summary>
        private int GetNumericValue(string stringValue = null, int defaultValue = DefaultDevicePowerConsumption)
        {
            return string.IsNullOrWhiteSpace(stringValue)
            || !int.TryParse(stringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? defaultValue : result;
        }

        private IParameterModel GetPowerOutputParameter(IComponentModel component)
        {
            return component.ParameterSetsModel?[KNXPowerSupply]?[PowerOutput];
        }

        private IParameterModel GetPowerConsumptionParameter(IComponentModel component)
        {
            return component.ParameterSetsModel?[KNXPowerSupply]?[PowerConsumption];
        }

        /// <summary>
        /// The first sub-device parameter whose Key or Id equals the unprefixed name wins.
        /// </summary>
        private IParameterModel GetPowerConsumptionParameter(ISubDeviceModel subDevice)
        {
            return subDevice.Parameters.FirstOrDefault(parameter => parameter.Key.Equals(DevicePowerConsumption) || parameter.Id.Equals(DevicePowerConsumption));
        }
    }
}
