/*
 * Builds a new function model for a package function channel inside a project. Create gets a fresh
 * id in the project's channel-view namespace and turns it into an empty model through the injected
 * delegate. SetProperties then fills in names, URNs, icons and assignment defaults, and checks the
 * generated names against those of the existing function models. Parameter sets and parameters
 * come from the channel when it has any, and otherwise from its parent function. The short Create
 * overload only supplies the project that is open at call time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using JetBrains.Annotations;

namespace Selsatia.Sollemex.Modules.Visualization.Models
{
    public class FunctionModelFactory : IFunctionModelFactory
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        [NotNull] private readonly IPropertyValidator propertyValidator;
        [NotNull] private readonly ILocalizationService localizationService;
        [NotNull] private readonly IGenericParameterModelFactory genericParameterModelFactory;
        [NotNull] private readonly Func<IIdObject, IFunctionModel> functionModelCreator;
        [NotNull] private readonly IParameterSetsModelFactory parameterSetsModelFactory;

        public FunctionModelFactory(
            ICurrentProjectProvider currentProjectProvider,
            [NotNull] IPropertyValidator propertyValidator,
            [NotNull] ILocalizationService localizationService,
            [NotNull] IGenericParameterModelFactory genericParameterModelFactory,
            [NotNull] Func<IIdObject, IFunctionModel> functionModelCreator,
            [NotNull] IParameterSetsModelFactory parameterSetsModelFactory)
        {
            this.localizationService = localizationService;
            this.genericParameterModelFactory = genericParameterModelFactory;
            this.functionModelCreator = functionModelCreator;
            this.parameterSetsModelFactory = parameterSetsModelFactory;

            this.currentProjectProvider = currentProjectProvider;
            this.propertyValidator = propertyValidator;
        }

        public IFunctionModel Create(IPackageFunctionChannelModel functionChannelModel, IEnumerable<IFunctionModel> existingFunctionModels)
        {
            return Create(this.currentProjectProvider.GetCurrentOpenedProject(), functionChannelModel, existingFunctionModels);
        }

        public IFunctionModel Create(IProjectModel projectModel, IPackageFunctionChannelModel functionChannelModel, IEnumerable<IFunctionModel> existingFunctionModels, [CanBeNull] string name = null, [CanBeNull] int? iconId = null)
        {
            // The identity selector returns the whole localized channel, which is later passed to
            // the parameter factory in place of the raw one.
            var localizedFunctionChannelModel = this.localizationService.GetPackageFunctionChannelProperty(
                functionChannelModel, channel => channel);

            var functionModel = this.functionModelCreator(IdObject.CreateNewId(projectModel, QualifiedName.ChannelViews));

            SetProperties(
                functionChannelModel.ParentFunctionModel,
                functionChannelModel,
                functionModel,
                existingFunctionModels.ToList(),
                name,
                iconId);

            functionModel.ParameterSetsModel = CreateParameterSets(functionChannelModel);
            CreateParameters(functionChannelModel, localizedFunctionChannelModel).ForEach(functionModel.Parameters.Add);
            return functionModel;
        }

        private void SetProperties(
            IPackageFunctionModel model,
            IPackageFunctionChannelModel channel,
            IFunctionModel functionModel,
            IList<IFunctionModel> existingFunctionModels,
            string name,
            int? iconId)
        {
            var namesToCheck = new HashSet<string>(
                    existingFunctionModels.Select(fnc => fnc.EntityName));

            // A null DefaultIcon on the parent function yields "1".
            functionModel.SetDefaultIcon((model.DefaultIcon?.ToString(CultureInfo.InvariantCulture) ?? "1"));

            var localizedChannelName = this.localizationService.GetPackageFunctionChannelProperty(channel, ch => ch.FullName);
            // Only when localization yields null or empty is the raw FullName passed through
            // CreateValidValue here; a localized name is passed through on the next step.
            if (string.IsNullOrEmpty(localizedChannelName))
            {
                localizedChannelName = this.propertyValidator.CreateValidValue(namesToCheck, channel.FullName);
            }

            // An explicit name is used as given, with no CreateValidValue call. In the fallback
            // path the name goes through CreateValidValue twice.
            functionModel.EntityName = name ?? this.propertyValidator.CreateValidValue(namesToCheck, localizedChannelName);
            // Nests two templates: the channel template is filled with 1 and its result fills the
            // function template. For example, "Ch{0}" and "Light_{0}" give "Light_Ch1", which is
            // then checked against the existing logical names.
            functionModel.LogicalName = this.propertyValidator.CreateLogicalName(
                new HashSet<string>(
                            existingFunctionModels.Select(fnc => fnc.LogicalName)),
                    string.Format(model.LogicalNameTemplate, string.Format(channel.LogicalNameTemplate, 1)));

            functionModel.Urn = model.TypeUrn;
            functionModel.ChannelTypeId = channel.Id ?? channel.TypeUrn;
            functionModel.ChannelTypeUrn = channel.TypeUrn;
            // Priority is the explicit iconId, then the channel's default icon, then the parent
            // function's; e.g. iconId null and channel icon 5 give "5". SetDefaultIcon above uses
            // only the parent value.
            functionModel.IconId = iconId?.ToString() ?? channel.DefaultIcon?.ToString() ?? model.DefaultIcon;
            functionModel.FullName = channel.FullName;
            functionModel.AssignmentType = channel.AssignmentType;
            functionModel.AssignmentSelection = GetAssignmentSelectionDefault(channel.AssignmentType);
            functionModel.SmartIndex = "1";
            functionModel.UserRestricted = channel.UserRestricted;
            functionModel.SupportsTimer = model.SupportsTimer;
        }

        /// <summary>
        /// Scene and Both map to Scene; every other assignment type maps to Datapoint.
        /// </summary>
        private DataAssignmentSelection GetAssignmentSelectionDefault(DataAssignmentType assignmentType)
        {
            switch (assignmentType)
            {
                case DataAssignmentType.Scene:
                case DataAssignmentType.Both:
                    return DataAssignmentSelection.Scene;
                default:
                    return DataAssignmentSelection.Datapoint;
            }
        }

        private IParameterSetsModel CreateParameterSets(IPackageFunctionChannelModel functionChannelModel)
        {
            var parameterSetsViaChannel = this.parameterSetsModelFactory.Create(functionChannelModel);
            // Comparing with true treats both a null result and an empty one as missing, which
            // falls back to the parent function's parameter sets.
            if (parameterSetsViaChannel?.Any() != true)
            {
                return this.parameterSetsModelFactory.Create(functionChannelModel.ParentFunctionModel);
            }

            return parameterSetsViaChannel;
        }

        private IEnumerable<IGenericParameterModel> CreateParameters(IPackageFunctionChannelModel functionChannelModel, IPackageFunctionChannelModel localizedFunctionChannelModel)
        {
            // Uses the same fallback as CreateParameterSets: the channel's parameters when it has
            // any, otherwise the parent function's.
            var parametersToCreate =
                (functionChannelModel.Parameter?.Any() == true
                    ? functionChannelModel.Parameter
                    : functionChannelModel.ParentFunctionModel.Parameter).ToArray();

            foreach (var parameter in parametersToCreate)
            {
                // Every parameter gets counter 1, parent number 1 and last index 0, and is built
                // from the localized channel.
                yield return this.genericParameterModelFactory.CreateParameterModel(localizedFunctionChannelModel, parameter,
                    counter: 1, parentNumber: 1, lastIndex: 0);
            }
        }
    }
}
