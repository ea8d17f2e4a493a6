/*
 * Builds visualization functions for devices that already exist in the project, using the firmware
 * dependencies in the validation result. It then links the project's KNX group-address datapoints
 * to the new datapoint views. CreateItems passes the project's devices to CreateFunctions. That
 * method collects the KNX datapoints and flattens the template locations, then asks
 * CreateDeviceFunctions to build the functions for each device. That method in turn calls
 * CreateFunctionParameters and CreateFunctionDatapoints for each function, and the datapoint step
 * appends the new view ids to the RefIds of the matching KNX datapoints. Problems are recorded as
 * errors on the validation result with IsValid set to false, and processing goes on with the next
 * item.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Firmware;
using Selsatia.Sollemex.Core.Project.ProjectCreation.Models;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Factories
{
    public class ProjectTemplateVisualizationFactory : IProjectTemplatePartFactory
    {
        private const string KnxGaChannelTypeUrn = "de.selsatia.schema.channels.KnxGaChannel";
        private readonly IPropertyValidator nameValidator;

        public ProjectTemplateVisualizationFactory(IPropertyValidator nameValidator)
        {
            this.nameValidator = nameValidator;
        }

        /// <inheritdoc/>
        public void CreateItems(IProjectTemplateValidationResult validation, IConfiguration configuration, Contracts.ProjectCreation.IProject project)
        {
            CreateFunctions(validation, configuration, project.Devices?.ToArray() ?? new Contracts.ProjectCreation.IDevice[0]);
        }

        private void CreateFunctions(IProjectTemplateValidationResult validation, IConfiguration configuration, Contracts.ProjectCreation.IDevice[] createdDevices)
        {
            try
            {
                // Only datapoints of channels with the KNX group-address channel type take part,
                // and only those that are KnxDatapoint instances. These are later matched by Id to
                // template datapoints.
                KnxDatapoint[] knxGaDps = createdDevices.SelectMany(device => device.Channels.Where(channel => channel.TypeUrn == KnxGaChannelTypeUrn)).SelectMany(channel => channel.Datapoints).OfType<KnxDatapoint>().ToArray();
                // Each configured location is expanded through
                // ProjectTemplateHelper.CollectLocations into one flat array, which is searched
                // for the location owning each function.
                Models.ILocation[] locations = configuration.Locations?.SelectMany(ProjectTemplateHelper.CollectLocations).ToArray() ?? new Models.ILocation[0];

                // A single name set is shared across all devices, so function names are made
                // unique over the whole call, not per device.
                HashSet<string> functionNames = new HashSet<string>();
                foreach (IProjectTemplateFirmware usedFirmware in validation.UsedFirmwares.ToArray())
                {
                    // The device is matched by the firmware template Id. SingleOrDefault throws if
                    // two created devices share that Id, and the outer catch then stops all
                    // remaining firmwares.
                    if (createdDevices.SingleOrDefault(createdDevice => createdDevice.Id == usedFirmware.Template.Id) is ProjectCreation.Models.Device device)
                    {
                        // CreateDeviceFunctions is a lazy iterator, so ToArray runs it here. This
                        // means its errors, reserved names and datapoint references take effect
                        // before the next firmware is handled.
                        device.Functions = CreateDeviceFunctions(validation, locations, functionNames, usedFirmware.Dependencies, knxGaDps)?.ToArray() ?? new Contracts.ProjectCreation.IFunction[0];
                        continue;
                    }

                    // Reached when no created device has the Id, or when the match is not the
                    // concrete Device model.
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationDeviceWasNotCreated).Replace(usedFirmware.Template).Build(), ResultDetailTypeEnum.Error);
                    validation.IsValid = false;
                }
            }
            catch (System.Exception ex)
            {
                // Only the exception message is recorded here, without the generic creation
                // wrapper the settings factory uses.
                validation.Details.AddError(ex.Message, ResultDetailTypeEnum.Error);
                validation.IsValid = false;
            }
        }

        /// <summary>
        /// Yields one function for each dependency entry whose key is a template function with an
        /// Id and whose values hold exactly one package function and exactly one function channel.
        /// More than one of either makes SingleOrDefault throw, and this propagates to the catch in
        /// CreateFunctions.
        /// </summary>
        private IEnumerable<Contracts.ProjectCreation.IFunction> CreateDeviceFunctions(IProjectTemplateValidationResult validation, Models.ILocation[] locations, HashSet<string> functionNames, IDictionary<IFirmwareRelatedModel, IEnumerable<IPackageModelBase>> dependencies, params KnxDatapoint[] knxGaDps)
        {
            foreach (KeyValuePair<IFirmwareRelatedModel, IEnumerable<IPackageModelBase>> functionKvp in dependencies)
            {
                if (functionKvp.Key is Models.IFunction locatedFunction && functionKvp.Value.OfType<IPackageFunctionModel>().SingleOrDefault() is IPackageFunctionModel packageFunction && functionKvp.Value.OfType<IPackageFunctionChannelModel>().SingleOrDefault() is IPackageFunctionChannelModel packageFunctionChannel && locatedFunction.Id is int locatedFunctionId)
                {
                    // The function must belong to exactly one location that has an Id. If two
                    // locations list the same function Id, SingleOrDefault throws.
                    if (locations.SingleOrDefault(location => location.Functions.Any(func => func.Id == locatedFunction.Id)) is Models.ILocation templateLocation && templateLocation.Id is int templateLocationId)
                    {
                        // The template's own name wins, and the package function name is the
                        // fallback when it is empty. The returned name is reserved so later
                        // functions cannot reuse it.
                        string functionName = nameValidator.CreateValidValue(functionNames, string.IsNullOrEmpty(locatedFunction.Name) ? packageFunction.Name : locatedFunction.Name);
                        functionNames.Add(functionName);
                        // RefIds holds only the owning location's Id. The icon comes from the
                        // template IconId if set. Otherwise the package DefaultIcon is parsed as
                        // an invariant integer ("12" gives 12), and if that fails
                        // ProjectTemplateIconFallback.FunctionIcon is used.
                        yield return new ProjectCreation.Models.Function
                        {
                            Id = locatedFunctionId,
                            Name = functionName,
                            TypeUrn = locatedFunction.Type,
                            ChannelTypeUrn = locatedFunction.ChannelType,
                            RefIds = new int[] { templateLocationId },
                            IconId = locatedFunction.IconId ?? (int.TryParse(packageFunction.DefaultIcon, NumberStyles.Integer, CultureInfo.InvariantCulture, out int iconId) ? iconId : ProjectTemplateIconFallback.FunctionIcon),
                            Parameters = CreateFunctionParameters(locatedFunction).ToArray(),
                            DatapointViews = CreateFunctionDatapoints(validation, locatedFunction, packageFunctionChannel, knxGaDps).ToArray()
                        };

                        continue;
                    }

                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationMissingFunctionLocation).Replace(locatedFunction).Build(), ResultDetailTypeEnum.Error);
                    validation.IsValid = false;
                    continue;
                }

                // When the key is not a template function, the cast gives null to the message
                // builder.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationMissingFunctionDefinition).Replace(functionKvp.Key as Models.IFunction).Build(), ResultDetailTypeEnum.Error);
                validation.IsValid = false;
            }
        }

        /// <summary>
        /// Copies each template parameter one to one, with the Key becoming the Name.
        /// </summary>
        private IEnumerable<Contracts.ProjectCreation.IParameter> CreateFunctionParameters(Models.IFunction function)
        {
            foreach (Models.IParameter param in function.Parameters)
            {
                yield return new ProjectCreation.Models.Parameter
                {
                    Name = param.Key,
                    Value = param.Value
                };
            }
        }

        private IEnumerable<Contracts.ProjectCreation.IDatapointView> CreateFunctionDatapoints(IProjectTemplateValidationResult validation, Models.IFunction templateFunction, IPackageFunctionChannelModel functionChannel, params KnxDatapoint[] knxGaDps)
        {
            foreach (IFunctionDataPoint templateFunctionDatapoint in templateFunction.DataPoints)
            {
                // TryGetUnusedId is evaluated first, once for each template datapoint. The
                // datapoint also needs a DataPointId, an Index, and a package channel datapoint at
                // that Index with a TypeUrn; otherwise an error is recorded and no view is
                // produced.
                if (validation.TryGetUnusedId(out int referencedId) && templateFunctionDatapoint.DataPointId is int datapointId && templateFunctionDatapoint.Index is int datapointIndex && functionChannel?.DataPoints.FirstOrDefault(fdp => fdp.Index == datapointIndex) is IPackageDataPointModel funcChannelDatapoint && funcChannelDatapoint.TypeUrn is string urn)
                {
                    // Every KNX datapoint whose Id equals the template DataPointId receives the
                    // view's id. If none match, nothing is updated and the view is still returned.
                    UpdateDatapointReferences(validation, referencedId, knxGaDps.Where(knxGaDp => knxGaDp.Id == datapointId).ToArray());
                    yield return new DatapointView
                    {
                        Id = referencedId,
                        Index = datapointIndex,
                        Urn = urn
                    };

                    continue;
                }

                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationDatapointCreationFailure).Replace(templateFunction).Replace(templateFunctionDatapoint).Build(), ResultDetailTypeEnum.Error);
                validation.IsValid = false;
            }
        }

        private void UpdateDatapointReferences(IProjectTemplateValidationResult validation, int referenceId, params KnxDatapoint[] knxGaDps)
        {
            try
            {
                foreach (KnxDatapoint knxGaDp in knxGaDps)
                {
                    // A new array replaces RefIds instead of changing it in place. For example,
                    // RefIds [3] with referenceId 17 becomes [3, 17].
                    knxGaDp.RefIds = knxGaDp.RefIds.ToArray().Concat(new int[] { referenceId }).ToArray();
                }
            }
            catch (Exception ex)
            {
                // The message names the reference id. Datapoints updated before the failure keep
                // their new reference.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.GenericUpdateExceptionOccured).Replace("{Id}", referenceId.ToString()).Replace(ex).Build(), ResultDetailTypeEnum.Error);
                validation.IsValid = false;
            }
        }
    }
}
