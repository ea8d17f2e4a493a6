/*
 * Turns the parameters of a host into indented label/value report rows. It collects parameters
 * from a flat list and from parameter sets, drops types and hints that are not to be reported,
 * then keeps only those whose dependencies the host satisfies. Labels and values are looked up in
 * a localized package model matched by parameter id, falling back to package variable templates
 * and then to the raw model. Values are formatted by type: enum by index, bool as resource text,
 * channel as a qualified name, channelRef as the owning entity's name, and numbers with their
 * unit. CanAdd tests for candidates without checking dependencies; Add writes the rows, or writes
 * nothing when none remain.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Properties;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    /// <summary>
    /// Stateless apart from injected services; CanAdd and Add may be called in either order and any
    /// number of times.
    /// </summary>
    public class ParameterReportService : IParameterReportService
    {
        /// <summary>
        /// Parameters of these types are never reported, whatever their OBVOBEX hint.
        /// </summary>
        private static readonly string[] UnusedParameterTypes = { "header", "group", "jsonArray" };
        /// <summary>
        /// Parameter types whose values get their localized unit appended after a space.
        /// </summary>
        private static readonly string[] UnitParameterTypes = { "integer", "unsigned", "float" };

        private readonly ILocalizationService localizationService;
        private readonly IPackageVariableResolver packageVariableResolver;
        private readonly IChannelParameterAggregator channelParameterAggregator;
        private readonly IChannelRefParameterAggregator channelRefParameterAggregator;
        private readonly IEntityAddressingScheme addressingScheme;
        private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;
        private readonly IChannelRefService channelRefService;
        private readonly IChannelService channelService;
        private readonly IComponentService componentService;
        private readonly IParameterDependencyService parameterDependencyService;

        public ParameterReportService(ILocalizationService localizationService, IPackageVariableResolver packageVariableResolver, IChannelParameterAggregator channelParameterAggregator, IChannelRefParameterAggregator channelRefParameterAggregator, IEntityAddressingScheme addressingScheme, IFullQualifiedNameFactory fullQualifiedNameFactory, IChannelRefService channelRefService, IChannelService channelService, IComponentService componentService, IParameterDependencyService parameterDependencyService)
        {
            this.localizationService = localizationService;
            this.packageVariableResolver = packageVariableResolver;
            this.channelParameterAggregator = channelParameterAggregator;
            this.channelRefParameterAggregator = channelRefParameterAggregator;
            this.addressingScheme = addressingScheme;
            this.fullQualifiedNameFactory = fullQualifiedNameFactory;
            this.channelRefService = channelRefService;
            this.channelService = channelService;
            this.componentService = componentService;
            this.parameterDependencyService = parameterDependencyService;
        }

        /// <summary>
        /// True if a flat parameter list or any parameter set holds at least one parameter that
        /// passes IsParameterReportable. A null list or null sets count as none. Dependency
        /// conditions are not checked here, so Add may still output nothing; its early return
        /// covers that case.
        /// </summary>
        public bool CanAdd(IParameterHostBaseModel parameterHost, bool syriTroActive = false)
        {
            return (parameterHost is IGenericParameterHostModel genericParameterHost && genericParameterHost.Parameters != null && genericParameterHost.Parameters.Any(parameter => IsParameterReportable(parameter, syriTroActive))) ||
                   (parameterHost is IParameterSetsHostModel parameterSetsHost && parameterSetsHost.ParameterSetsModel != null && parameterSetsHost.ParameterSetsModel.Any(parameterSet => parameterSet.Any(parameter => IsParameterReportable(parameter, syriTroActive))));
        }

        /// <summary>
        /// Writes nothing when no parameter survives filtering, so a caller never gets a header
        /// with no rows under it. With groupLevel 0, the header sits at level 0 and each parameter
        /// row at level 1.
        /// </summary>
        public void Add(IParameterHostBaseModel parameterHost, IList<IReportValueDataSource> right, string headerName, bool withBlankLine, int groupLevel = 0, bool syriTroActive = false)
        {
            // ToArray runs the lazy BuildParameters once, so the emptiness check and the loop do
            // not repeat the localization and lookup work.
            var parametersExceptMirrorChannel = BuildParameters(parameterHost, syriTroActive).ToArray();
            if (!parametersExceptMirrorChannel.Any())
            {
                return;
            }

            if(withBlankLine)
            {
                // Optional separator row, added only after it is known that parameter rows follow.
                right.Add(new ReportValueDataSource());
            }

            right.Add(new ReportValueDataSource(headerName, groupLevel));
            foreach (var parameter in parametersExceptMirrorChannel)
            {
                right.Add(new ReportValueDataSource(parameter.Key, parameter.Value, groupLevel + 1));
            }
        }

        /// <summary>
        /// Lazily yields one label/value pair per relevant parameter, in the order
        /// GetRelevantParameters returns them. The label comes from the localized package parameter
        /// with the same Id, or falls back to the parameter's own Label when no such parameter
        /// exists.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> BuildParameters(IParameterHostBaseModel parameterHost, bool syriTroIsActive)
        {
            var localizedPackageParameterHostModel = localizationService.GetPackageHostParameterModel(parameterHost);
            // When the localization service gives no localized host, GetParametersFromHost yields
            // nothing, so every label falls back to the raw one.
            IPackageParameterModelBase[] localizedPackageParameter = GetParametersFromHost(localizedPackageParameterHostModel).ToArray();
            IEnumerable<IParameterModel> relevantParameters = GetRelevantParameters(parameterHost, syriTroIsActive);

            foreach (IParameterModel parameter in relevantParameters)
            {
                // SingleOrDefault throws if the localized model holds two parameters with the same
                // Id.
                IPackageParameterModelBase localizedPackageParameterModel = localizedPackageParameter.SingleOrDefault(param => param.Id == parameter.Id);
                var localizedParameterValue = GetLocalizedParameterValue(parameterHost, parameter, localizedPackageParameterHostModel);
                yield return new KeyValuePair<string, string>(localizedPackageParameterModel?.Label ?? parameter.Label, localizedParameterValue);
            }
        }

        /// <summary>
        /// Starts from the raw ValueString and replaces it only when a type-specific lookup
        /// succeeds. Types not handled below, other than the numeric ones, are returned unchanged.
        /// </summary>
        private string GetLocalizedParameterValue(IParameterHostBaseModel parameterHost, IParameterModel parameter, IPackageParameterHostBaseModel localizedPackageParameterHostModel)
        {
            string parameterValueString = parameter.ValueString;
            switch (parameter.Type)
            {
                case "enum":
                    IParameterEnumModel enumModel = (IParameterEnumModel)parameter;
                    // Example: Values ["off", "on"] with value "on" gives index 1, so element 1 of
                    // the localized enum's Values is shown. A value not in the list (-1), or a
                    // null localized result, keeps the raw string.
                    int parameterIndex = enumModel.Values.IndexOf(parameterValueString);
                    parameterValueString = parameterIndex == -1 ? parameterValueString : GetLocalizedParameter(localizedPackageParameterHostModel, parameter.Id, (IPackageParameterEnumModel p) => p.Values.ElementAt(parameterIndex), parameterValueString) ?? parameterValueString;
                    break;
                case "bool":
                    IParameterBoolModel boolModel = (IParameterBoolModel)parameter;
                    // Uses the typed Value rather than ValueString and shows the localized true or
                    // false text.
                    parameterValueString = boolModel.Value ? Properties.Resources.ReportingBoolParameterTrue : Properties.Resources.ReportingBoolParameterFalse;
                    break;
                case "channel":
                    // ValueString holds a channel URN; among the channels the aggregator offers
                    // for this host and parameter, the first whose URN matches is used. When none
                    // matches, the raw URN is shown.
                    IChannelModel equalChannel = channelParameterAggregator.GetChannels(parameterHost, (IParameterChannelModel)parameter).ToList().FirstOrDefault(channel => addressingScheme.GetUrn(channel).Equals(parameter.ValueString));
                    if (equalChannel != null)
                    {
                        // The factory hands the qualified name out through the callback, skipping
                        // sub-device entities in the name. If the callback is never invoked, the
                        // value shown is an empty string.
                        string fullChannelName = string.Empty;
                        fullQualifiedNameFactory
                            .StartOn(equalChannel)
                            .Skip(entity => entity is ISubDeviceModel)
                            .OnUpdateSetProperty(fullQualifiedName => fullChannelName = fullQualifiedName)
                            .Create();
                        parameterValueString = fullChannelName;
                    }

                    break;
                case "channelRef":
                    // Resolves a channel reference through three steps: matching ref by URN, then
                    // its associated channel, then that channel's host. A null at any step leaves
                    // the raw ValueString.
                    IChannelRefModel equalChannelRef = channelRefParameterAggregator.GetChannelRefs(parameterHost, (IParameterChannelRefModel)parameter).ToList().FirstOrDefault(channel => addressingScheme.GetUrn(channel).Equals(parameter.ValueString));
                    if (equalChannelRef != null)
                    {
                        IChannelModel associatedChannel = channelRefService.GetAssociatedChannel(equalChannelRef);
                        if (associatedChannel != null)
                        {
                            var hostModel = channelService.GetHostofChannel(associatedChannel) as IEntityModel;
                            if (hostModel != null)
                            {
                                // A sub-component host is replaced by its host component, so the
                                // name shown is that of the containing component.
                                if (hostModel is ISubComponentModel subComponentModel)
                                {
                                    hostModel = componentService.GetHostComponent(subComponentModel);
                                }

                                parameterValueString = hostModel.EntityName;
                            }
                        }
                    }

                    break;
                default:
                    // For integer, unsigned and float types, the unit is taken from the localized
                    // package parameter whose interface matches the model's. Example: value "21"
                    // with unit "°C" becomes "21 °C". If no model interface matches, the unit is
                    // null and nothing is appended, as with a blank unit.
                    if (UnitParameterTypes.Contains(parameter.Type))
                    {
                        string unit = parameter is IParameterIntModel
                            ? GetLocalizedParameter(localizedPackageParameterHostModel, parameter.Id, (IPackageParameterIntegerModel p) => p.Unit, string.Empty)
                            : parameter is IParameterUIntModel
                                ? GetLocalizedParameter(localizedPackageParameterHostModel, parameter.Id, (IPackageParameterUIntegerModel p) => p.Unit, string.Empty)
                                : parameter is IParameterFloatModel
                                    ? GetLocalizedParameter(localizedPackageParameterHostModel, parameter.Id, (IPackageParameterFloatModel p) => p.Unit, string.Empty)
                                    : null;

                        if (!string.IsNullOrWhiteSpace(unit))
                        {
                            parameterValueString += " " + unit;
                        }
                    }

                    break;
            }

            return parameterValueString;
        }
 
        /// <summary>
        /// A host may implement both the flat and the sets interface, so both sources are scanned
        /// into one list. Only parameters that pass IsParameterReportable enter it.
        /// </summary>
        private IEnumerable<IParameterModel> GetRelevantParameters(IParameterHostBaseModel parameterHost, bool syriTroIsActive)
        {
            var addableParameters = new List<IParameterModel>();
            if (parameterHost is IGenericParameterHostModel genericParameterHost)
            {
                var parameters = genericParameterHost.Parameters;
                if (parameters != null)
                {
                    // The foreach casts each element to IGenericParameterModel, so an element of
                    // another type throws here.
                    foreach (IGenericParameterModel parameter in parameters)
                    {
                        if (IsParameterReportable(parameter, syriTroIsActive))
                        {
                            addableParameters.Add(parameter);
                        }
                    }
                }
            }

            if (parameterHost is IParameterSetsHostModel genericParameterSetHost)
            {
                IParameterSetsModel parameterSets = genericParameterSetHost.ParameterSetsModel;
                // A null or empty set collection contributes nothing.
                if (parameterSets != null && parameterSets.Any())
                {
                    foreach (IParameterSetModel parameterSet in genericParameterSetHost.ParameterSetsModel)
                    {
                        foreach (IParameterModel parameterOfSet in parameterSet)
                        {
                            if (IsParameterReportable(parameterOfSet, syriTroIsActive))
                            {
                                addableParameters.Add(parameterOfSet);
                            }
                        }
                    }
                }
            }

            // Keeps only parameters whose dependencies the dependency service accepts for this
            // host. Distinct then removes duplicates collected from both sources, using the
            // models' equality. The result is lazy and is evaluated by BuildParameters.
            return addableParameters.Where(possibleParameter => parameterDependencyService.CheckHostCondition(parameterHost, possibleParameter.Dependencies.Cast<IPackageParameterDependency>())).Distinct();
        }

        /// <summary>
        /// Resolution order: first the localized parameter with this exact id and type, then a
        /// parameter found through variable templates, with its value synchronized by the resolver,
        /// then defaultValue. A null host returns defaultValue at once. getProperty's own result is
        /// returned as is, even when it is null.
        /// </summary>
        private string GetLocalizedParameter<TPackageParameter>(
            IPackageParameterHostBaseModel paramterHostModel,
            string id,
            Func<TPackageParameter, string> getProperty,
            string defaultValue)
            where TPackageParameter : IPackageParameterModelBase
        {
            if (paramterHostModel != null)
            {
                // Try to get the the localized value
                TPackageParameter localizedPackageParameterModel = GetParameterFromHostById<IPackageParameterHostBaseModel, TPackageParameter>(paramterHostModel, id);
                if (localizedPackageParameterModel != null)
                {
                    return getProperty(localizedPackageParameterModel);
                }

                // if the localized value was not part of localiziation the value must be a variable,
                // because variables are localized back into templates during export for the next import, and are not part of package localization.
                TPackageParameter packageParameterModel = GetParameterFromHost<TPackageParameter>(paramterHostModel, id);
                if (packageParameterModel != null)
                {
                    // try to find the the replaced value by the template variable
                    return packageVariableResolver.SynchronizeTemplateWithVariable(getProperty(packageParameterModel), defaultValue);
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Collects every parameter id of the host and asks the resolver which templates or plain
        /// ids correspond to id. It returns the first candidate that exists with the requested
        /// type, or null/default when none does.
        /// </summary>
        private TPackageParameter GetParameterFromHost<TPackageParameter>(IPackageParameterHostBaseModel paramterHostModel, string id)
            where TPackageParameter : IPackageParameterModelBase
        {
            string[] parameterIds = GetParametersFromHost(paramterHostModel).Select(param => param.Id).ToArray();
            foreach (var variable in packageVariableResolver.FindVariableTemplates(id, parameterIds)) // look for template or normal parameter
            {
                TPackageParameter parameter = GetParameterFromHostById<IPackageParameterHostBaseModel, TPackageParameter>(paramterHostModel, variable);
                if (parameter != null)
                {
                    return parameter;
                }
            }

            return default(TPackageParameter);
        }

        /// <summary>
        /// A flat host is searched through GetParameter, a sets host by scanning every set in
        /// order. The first match by id and type is returned. A parameter with the right id but a
        /// different type yields default. A host implementing both interfaces is searched only as
        /// flat.
        /// </summary>
        private TParameter GetParameterFromHostById<THost, TParameter>(THost host, string id)
            where THost : IPackageParameterHostBaseModel
            where TParameter : IPackageParameterModelBase
        {
            if (host is IPackageParameterHostModel hasParameterHostModel)
            {
                var parameter = hasParameterHostModel.GetParameter(id);
                if (parameter is TParameter value)
                {
                    return value;
                }
            }
            else if (host is IPackageParameterSetsHostModel hasParameterSetHostModel)
            {
                foreach (var parameterSet in hasParameterSetHostModel.ParameterSets.ParameterSets)
                {
                    foreach (var parameter in parameterSet.Parameters)
                    {
                        // here id is applied to all localized models which reflects also models within parameter sets
                        if (id.Equals(parameter.Id) && parameter is TParameter value)
                        {
                            return value;
                        }
                    }
                }
            }

            return default(TParameter);
        }

        /// <summary>
        /// Lazily yields every parameter of a flat host, or of all sets of a sets host. A host of
        /// neither kind, including null, yields nothing.
        /// </summary>
        private IEnumerable<IPackageParameterModelBase> GetParametersFromHost<THost>(THost host)
            where THost : IPackageParameterHostBaseModel
        {
            if (host is IPackageParameterHostModel hasParameterHostModel)
            {
                foreach (var parameter in hasParameterHostModel.Parameter)
                {
                    yield return parameter;
                }
            }
            else if (host is IPackageParameterSetsHostModel hasParameterSetHostModel)
            {
                foreach (var parameterSet in hasParameterSetHostModel.ParameterSets.ParameterSets)
                {
                    foreach (var parameter in parameterSet.Parameters)
                    {
                        yield return parameter;
                    }
                }
            }
        }

        /// <summary>
        /// With the One mode active, only parameters hinted Show are reported. Otherwise,
        /// everything that is not hinted Hide is reported, including parameters with no specific hint.
        /// </summary>
        private bool IsParameterReportable(IParameterModel parameter, bool syriTroIsActive)
        {
            // For example, a parameter of type "group" is never reported, and a parameter hinted
            // Hide is never reported either way.
            return !UnusedParameterTypes.Contains(parameter.Type) &&
                   ((syriTroIsActive && parameter.ObvobexHint == ObvobexHintEnum.Show) || (!syriTroIsActive && parameter.ObvobexHint != ObvobexHintEnum.Hide));
        }
    }
}
