/*
 * Applies a changed parameter to its host and carries the effects onto the host's channels and
 * channel references. Update is the core step: it refreshes dependencies, then re-evaluates each
 * channel or channel reference that depends on the parameter, which may hide, disable or
 * disconnect it. It then notifies the component service and updates the host, all inside a
 * repository the caller owns and saves. UpdateAndSave and UpdateParameterValue open their own
 * repository and save once at the end. UpdateParameterValue copies one value onto the matching
 * parameter of many hosts, such as those CollectParameterHosts returns, choosing hosts and
 * matching parameters through static delegate tables keyed by adoption type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Core.Parameter {
    public class ParameterService : IParameterService {
        /// <summary>
        /// Placeholders in the popup resource texts, replaced by UpdateParameterValue with the
        /// changed count and the localized host type.
        /// </summary>
        private const string CountIdentifier = "{count}";
        private const string HostTypeIdentifier = "{hosttype}";

        // Assigns parameter IDs combined with a property name to their resources.
        // The resource keys may not equal the property path of the parameter model.
        private static readonly IDictionary<string, string> ParameterResourceKeys = new[] {
            new { ParameterIdWithPropertyName = "Profile.InnerTemperature:Label", Resource = Sollemex.Resources.Resources.Profile_InnerTemperature },
            new { ParameterIdWithPropertyName = "Profile.InnerTemperature:HelpText", Resource = Sollemex.Resources.Resources.VisuParameterHintProviderProfileInnerTemperature },
            new { ParameterIdWithPropertyName = "Profile.OuterTemperature:Label", Resource = Sollemex.Resources.Resources.Profile_OuterTemperature },
            new { ParameterIdWithPropertyName = "Profile.OuterTemperature:HelpText", Resource = Sollemex.Resources.Resources.VisuParameterHintProviderProfileOuterTemperature },
        }.ToDictionary(entry => entry.ParameterIdWithPropertyName, entry => entry.Resource);

        /// <summary>
        /// Matches by Id as seen from the target, so a target whose Id is null never matches, even
        /// when the source Id is null too.
        /// </summary>
        private static readonly Func<IParameterModel, IParameterModel, bool> IdentifyById =
            (source, target) => target.Id?.Equals(source.Id) ?? false;

        /// <summary>
        /// Same rule as IdentifyById, applied to Key: a null target Key never matches.
        /// </summary>
        private static readonly Func<IParameterModel, IParameterModel, bool> IdentifyByKey =
            (source, target) => target.Key?.Equals(source.Key) ?? false;

        /// <summary>
        /// Used for the host-type-only adoption types. Each entry returns null unless the source
        /// implements its host type, so the first matching entry decides. A source implementing
        /// several of these interfaces is therefore handled by the earliest one. Channel references
        /// and channels are limited to enabled candidates.
        /// </summary>
        private static readonly Func<IParameterHostBaseModel, IRepositoryFactory, IEnumerable<IParameterHostBaseModel>>[] CollectParameterHostMethods = {
            (host, factory) => TryCollectHosts<ISubDeviceModel>(host, factory, (source, candidate) => true),
            (host, factory) => TryCollectHosts<IComponentModel>(host, factory, (source, candidate) => true),
            (host, factory) => TryCollectHosts<ISubComponentModel>(host, factory, (source, candidate) => true),
            (host, factory) => TryCollectHosts<IFunctionModel>(host, factory, (source, candidate) => true),
            (host, factory) => TryCollectHosts<IChannelRefModel>(host, factory, (source, candidate) => candidate.Enabled),
            (host, factory) => TryCollectHosts<IChannelModel>(host, factory, (source, candidate) => candidate.Enabled)
        };

        /// <summary>
        /// Same order as CollectParameterHostMethods, but candidates must also share the source's
        /// logical name, channel type id or type URN. A null value on the source side rejects every
        /// candidate.
        /// </summary>
        private static readonly Func<IParameterHostBaseModel, IRepositoryFactory, IEnumerable<IParameterHostBaseModel>>[] CollectParameterHostByUrnMethods = {
            (host, factory) => TryCollectHosts<ISubDeviceModel>(host, factory, (source, candidate) => source.LogicalName?.Equals(candidate.LogicalName) ?? false),
            (host, factory) => TryCollectHosts<IComponentModel>(host, factory, (source, candidate) => source.TypeUrn?.Equals(candidate.TypeUrn) ?? false),
            (host, factory) => TryCollectHosts<ISubComponentModel>(host, factory, (source, candidate) => source.TypeUrn?.Equals(candidate.TypeUrn) ?? false),
            (host, factory) => TryCollectHosts<IFunctionModel>(host, factory, (source, candidate) => source.ChannelTypeId?.Equals(candidate.ChannelTypeId) ?? false),
            (host, factory) => TryCollectHosts<IChannelRefModel>(host, factory, (source, candidate) => (source.TypeUrn?.Equals(candidate.TypeUrn) ?? false) && candidate.Enabled),
            (host, factory) => TryCollectHosts<IChannelModel>(host, factory, (source, candidate) => (source.TypeUrn?.Equals(candidate.TypeUrn) ?? false) && candidate.Enabled)
        };

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterService));

        private readonly IRepositoryFactory repositoryFactory;
        private readonly IChannelRefService channelRefService;
        private readonly IParameterDependencyService parameterDependencyService;
        private readonly IComponentService componentService;
        /// <summary>
        /// The Value is read only in RemoveReferencesToChannelRefs, so these operations are
        /// resolved only when a deactivated channel first has references to remove.
        /// </summary>
        private readonly Lazy<IEnumerable<IAdditionalDisconnectConnectionOperation>> additionalDeleteOperations;
        private readonly IParameterValueEvaluator parameterValueEvaluator;
        private readonly IEnumerable<IParameterResourceProvider> parameterResourceProviders;

        public ParameterService(IRepositoryFactory repositoryFactory, IChannelRefService channelRefService, IParameterDependencyService parameterDependencyService,
            IComponentService componentService, Lazy<IEnumerable<IAdditionalDisconnectConnectionOperation>> additionalDeleteOperations,
            IParameterValueEvaluator parameterValueEvaluator, IEnumerable<IParameterResourceProvider> parameterResourceProviders) {
            this.repositoryFactory = repositoryFactory;
            this.channelRefService = channelRefService;
            this.parameterDependencyService = parameterDependencyService;
            this.componentService = componentService;
            this.additionalDeleteOperations = additionalDeleteOperations;
            this.parameterValueEvaluator = parameterValueEvaluator;
            this.parameterResourceProviders = parameterResourceProviders;
        }

        /// <summary>
        /// Does not save; the caller must call SaveChanges on the same repository. Dependencies are
        /// refreshed before any channel condition is checked below.
        /// </summary>
        public void Update(IParameterHostBaseModel parent, IParameterModel parameter, IRepository repository) {
            this.parameterDependencyService.UpdateParameterDependencies(parent, parameter);

            // A null child list counts as empty. Only channels whose dependencies name this
            // parameter's Id are evaluated. The set is materialized first because Evaluate can
            // remove references while the loop runs.
            foreach (IChannelSimpleModel channel in (repository.GetChildren<IChannelSimpleModel>(parent, QualifiedName.Channels) ?? Array.Empty<IChannelSimpleModel>()).Concat(repository.GetChildren<IChannelSimpleModel>(parent, QualifiedName.ChannelRefs) ?? Array.Empty<IChannelSimpleModel>()).Where(channel => channel.Dependencies.Any(dependency => dependency.Parameter.Equals(parameter.Id))).ToArray()) {
                this.Evaluate(repository, parent, parameter, channel);
            }

            this.componentService.ComponentChanged(parent, repository);
            repository.Update(parent);
        }

        /// <summary>
        /// Opens its own repository and saves once, with a change-log entry naming the parameter
        /// label and the host's entity name.
        /// </summary>
        public void UpdateAndSave(IParameterHostBaseModel parent, IParameterModel parameter) {
            using IRepository repository = this.repositoryFactory.CreateRepository();
            this.Update(parent, parameter, repository);
            repository.SaveChanges("ChangeLogComponentParameterChanged", new LocalizationElement(parameter.Label), new LocalizationElement(parent.EntityName));
        }

        /// <summary>
        /// Returns false when changing the parameter would deactivate a channel or channel
        /// reference that is still connected to its counterpart. CheckDependency picks the visible,
        /// enabled ones whose condition is not met. For example, an enabled channel that fails its
        /// condition and has one associated channel reference gives false. With nothing connected,
        /// the result is true.
        /// </summary>
        public bool VerifyUpdatability(IParameterHostBaseModel parent, IParameterModel parameter) {
            using IRepository repository = this.repositoryFactory.CreateRepository();
            foreach (IChannelSimpleModel channel in repository.GetChildren<IChannelSimpleModel>(parent, QualifiedName.Channels)?.Where(channel => this.CheckDependency(parent, parameter, channel)).ToArray() ?? Array.Empty<IChannelSimpleModel>()) {
                if (repository.GetAssociatedEntities<IChannelRefModel>(channel, QualifiedName.ChannelRefAndChannelAssociation).Any()) {
                    return false;
                }
            }

            // Mirror of the channel loop: the reference side is checked for an associated channel.
            foreach (IChannelRefModel channelRef in repository.GetChildren<IChannelRefModel>(parent, QualifiedName.ChannelRefs)?.Where(channelRef => this.CheckDependency(parent, parameter, channelRef)).ToArray() ?? Array.Empty<IChannelRefModel>()) {
                if (repository.GetAssociatedEntities<IChannelModel>(channelRef, QualifiedName.ChannelRefAndChannelAssociation).Any()) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// HostTypeParameterId and HostTypeParameterKey use the unfiltered table; every other
        /// adoption type uses the table that matches by logical name, channel type id or URN. The
        /// first non-null result is returned.
        /// </summary>
        public IEnumerable<IParameterHostBaseModel> CollectParameterHosts(IParameterHostBaseModel source, ParameterAdoptionType adoptionType = ParameterAdoptionType.HostTypeUrnParameterId) {
            foreach (Func<IParameterHostBaseModel, IRepositoryFactory, IEnumerable<IParameterHostBaseModel>> method in adoptionType == ParameterAdoptionType.HostTypeParameterId || adoptionType == ParameterAdoptionType.HostTypeParameterKey ? CollectParameterHostMethods : CollectParameterHostByUrnMethods) {
                IEnumerable<IParameterHostBaseModel> result = method(source, this.repositoryFactory);
                if (result != null) {
                    return result;
                }
            }

            // Reached when the source implements none of the six host types.
            return Array.Empty<IGenericParameterHostModel>();
        }

        /// <summary>
        /// Writes value into the matching parameter of each host and saves all changes in one
        /// repository. It returns the localized popup text describing how many parameters changed.
        /// </summary>
        public string UpdateParameterValue<THost, TParameter, TValue>(IEnumerable<THost> hosts, TParameter parameter, TValue value, ParameterAdoptionType adoptionType = ParameterAdoptionType.HostTypeUrnParameterId)
            where THost : class, IParameterHostBaseModel
            where TParameter : class, IParameterModel {
            TValue previousValue = default;
            // The two key-based adoption types match parameters by Key; all others match by Id.
            Func<IParameterModel, IParameterModel, bool> identify = adoptionType == ParameterAdoptionType.HostTypeUrnParameterKey || adoptionType == ParameterAdoptionType.HostTypeParameterKey ? IdentifyByKey : IdentifyById;
            int parameterChangedCount = 0;

            using IRepository repository = this.repositoryFactory.CreateRepository();
            bool modified = false;
            string parameterHostTypeName = null;
            foreach (THost host in hosts) {
                // Hosts that are not IGenericParameterHostModel yield null and are skipped.
                // SingleOrDefault throws if one host has more than one matching parameter.
                TParameter targetParameter = (host as IGenericParameterHostModel)?.Parameters.OfType<TParameter>().SingleOrDefault(target => identify(parameter, target));
                if (targetParameter == null || !this.VerifyTargetFilter(parameter, targetParameter, value)) {
                    continue;
                }

                // Taken from the first host that passes the filter, even if its value turns out
                // unchanged. Later hosts of other types do not change it.
                parameterHostTypeName = parameterHostTypeName ?? this.EvaluateParameterHostTypeName(host);

                // The new value is written only when the current value can be read and differs
                // from it. A parameter whose value cannot be read as TValue is left unchanged and
                // is not counted. A null stored value is compared like any other value.
                if (targetParameter.TryGetValue(out previousValue) && !EqualityComparer<TValue>.Default.Equals(previousValue, value)) {
                    targetParameter.SetValue(value);
                    this.Update(host, targetParameter, repository);
                    ++parameterChangedCount;
                    modified = true;
                }
            }

            // A null host type name means the first passing host was a channel, so the generic
            // messages without a host type are used.
            if (modified) {
                if (parameterHostTypeName != null) {
                    repository.SaveChanges("ChangeLogMultipleParametersOfObjectTypeChanged", new LocalizationElement(parameterChangedCount.ToString()), new LocalizationElement(parameter.Label), new LocalizationElement(parameterHostTypeName, true), new LocalizationElement(value?.ToString() ?? string.Empty));
                    // The same key serves twice: as a localizable element in the change log and,
                    // looked up in the current culture, for {hosttype}. For example, three changed
                    // functions give "3" for {count} and the localized
                    // HistoryEntryMultipleParameterUpdateForFunction text.
                    return Sollemex.Resources.Resources.PopupMultipleParametersOfObjectTypeChanged.Replace(CountIdentifier, parameterChangedCount.ToString()).Replace(HostTypeIdentifier, Sollemex.Resources.Resources.ResourceManager.GetString(parameterHostTypeName, CultureInfo.CurrentCulture));
                }

                repository.SaveChanges("ChangeLogMultipleParametersChanged", new LocalizationElement(parameterChangedCount.ToString()), new LocalizationElement(parameter.Label), new LocalizationElement(value?.ToString() ?? string.Empty));
                return Sollemex.Resources.Resources.PopupMultipleParametersChanged.Replace(CountIdentifier, parameterChangedCount.ToString());
            }

            // Nothing was modified, so the repository is disposed without saving.
            return Sollemex.Resources.Resources.PopupNoParametersChanged;
        }

        /// <summary>
        /// The first provider that claims the resource wins, even if its text is empty. Otherwise
        /// the first non-whitespace text from any provider is used; if there is none, the result is
        /// null.
        /// </summary>
        public string GetPermanentParameterLocalization<TParameter, TProperty>(string parameterId, Expression<Func<TParameter, TProperty>> property)
            where TParameter : class, IPackageParameterModelBase {
            IParameterResourceProvider provider = this.parameterResourceProviders.FirstOrDefault(provider => provider.ContainsResource(parameterId, property));
            if (provider != null) {
                return provider.GetResource(parameterId, property);
            }

            string value = this.parameterResourceProviders.SelectWhereFirstOrDefault(provider => provider.GetResource(parameterId, property), text => !string.IsNullOrWhiteSpace(text));
            if (value != null) {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Returns null when source is not a THost, so CollectParameterHosts can tell "not this
        /// type" apart from "no hosts found", which is an empty sequence.
        /// </summary>
        private static IEnumerable<IParameterHostBaseModel> TryCollectHosts<THost>(IParameterHostBaseModel source, IRepositoryFactory repositoryFactory, Func<THost, THost, bool> additionalValidation = null) where THost : class, IParameterHostBaseModel =>
            source is THost ? CollectParameterHostsFromType(source as THost, repositoryFactory, additionalValidation) : null;

        /// <summary>
        /// A null validation accepts every candidate, and a null list of service objects gives an
        /// empty sequence. The source itself is a service object of THost, so it can appear among
        /// the results.
        /// </summary>
        private static IEnumerable<THost> CollectParameterHostsFromType<THost>(THost source, IRepositoryFactory repositoryFactory, Func<THost, THost, bool> additionalValidation = null) where THost : class, IParameterHostBaseModel {
            using IRepository repository = repositoryFactory.CreateRepository();
            return repository.GetAllServiceObjects()?.OfType<THost>().Where(host => additionalValidation?.Invoke(source, host) ?? true) ?? Array.Empty<THost>();
        }

        /// <summary>
        /// True for a channel that is currently visible and enabled but whose condition for the
        /// parameter fails, which is the case Update would deactivate.
        /// </summary>
        private bool CheckDependency(IParameterHostBaseModel parent, IParameterModel parameter, IChannelSimpleModel channel) => channel.Visible && channel.Enabled && !this.parameterDependencyService.CheckChannelCondition(parent, parameter, channel);

        /// <summary>
        /// Maps a host to the resource key used in history and popup texts. The checks run in
        /// order, so a host implementing several interfaces gets the first key that applies.
        /// Sub-components from the environment count as modules, other sub-components as
        /// components. Channels get null, and unknown types are logged and get the generic object
        /// key.
        /// </summary>
        private string EvaluateParameterHostTypeName(IParameterHostBaseModel host) {
            if (host is IFunctionModel) {
                return "HistoryEntryMultipleParameterUpdateForFunction";
            }

            if (host is IChannelRefModel) {
                return "HistoryEntryMultipleParameterUpdateForChannelRef";
            }

            if (host is IComponentModel) {
                return "HistoryEntryMultipleParameterUpdateForComponent";
            }

            if (host is ISubComponentModel) {
                return (host as ISubComponentModel).SystemType != SystemTypeEnum.FromEnvironment ? "HistoryEntryMultipleParameterUpdateForComponent" : "HistoryEntryMultipleParameterUpdateForModule";
            }

            if (host is IChannelModel) {
                return null;
            }

            if (host is ISubDeviceModel) {
                return "HistoryEntryMultipleParameterUpdateForDevice";
            }

            Log.Debug("The parameter host type " + host.GetType().FullName + " has no explicit history entry.");
            return "HistoryEntryMultipleParameterUpdateForObject";
        }

        /// <summary>
        /// A target with the same adoption type as the source passes without further checks.
        /// Otherwise the target must match the source by its own adoption type, Key or Id, and the
        /// value must pass the evaluator. For example, a key-adopted source and an id-adopted
        /// target are compared by Id before ValidateValue runs.
        /// </summary>
        private bool VerifyTargetFilter<TParameter, TValue>(TParameter source, TParameter target, TValue value) where TParameter : class, IParameterModel {
            if (source.Adoptable == target.Adoptable) {
                return true;
            }

            return (target.Adoptable == ParameterAdoptionType.HostTypeUrnParameterKey || target.Adoptable == ParameterAdoptionType.HostTypeParameterKey ? IdentifyByKey : IdentifyById)(target, source) && this.parameterValueEvaluator.ValidateValue(target, value);
        }

        /// <summary>
        /// The condition is evaluated once, and both branches below run if the channel implements
        /// both interfaces.
        /// </summary>
        private void Evaluate<TModel>(IRepository repository, IParameterHostBaseModel parent, IParameterModel parameter, TModel channel) where TModel : IChannelSimpleModel {
            bool active = this.parameterDependencyService.CheckChannelCondition(parent, parameter, channel);

            if (channel is IChannelModel model) {
                this.EvaluateChannelModel(repository, model, active);
            }

            if (channel is IChannelRefModel refModel) {
                this.EvaluateChannelRefModel(repository, refModel, active);
            }
        }

        /// <summary>
        /// Visible and Enabled are both set to active, and the channel is updated only when either
        /// differs, so channels already in that state cause no write. Only a deactivation removes
        /// references; reactivation restores none.
        /// </summary>
        private void EvaluateChannelModel(IRepository repository, IChannelModel model, bool active) {
            if (model.Visible != active || model.Enabled != active) {
                model.Visible = model.Enabled = active;
                repository.Update(model);

                if (!active) {
                    this.RemoveReferencesToChannelRefs(repository, model);
                }
            }
        }

        /// <summary>
        /// For each reference pointing at the channel, the additional operations run against the
        /// reference's parent component before the reference is removed. The references are
        /// materialized first because removing them changes the association. A reference without a
        /// parent component is removed without running the operations.
        /// </summary>
        private void RemoveReferencesToChannelRefs(IRepository repository, IChannelModel channel) {
            foreach (IChannelRefModel reference in this.channelRefService.GetAssociatedChannelRefs(channel)?.ToArray() ?? Array.Empty<IChannelRefModel>()) {
                IComponentModelBase parent = repository.GetParent<IComponentModelBase>(reference);
                if (parent != null) {
                    foreach (IAdditionalDisconnectConnectionOperation operation in this.additionalDeleteOperations.Value) {
                        if (operation.CanExecute(parent, channel, repository)) {
                            operation.Execute(parent, channel, repository);
                        }
                    }
                }

                this.channelRefService.RemoveReference(reference, repository, true);
            }
        }

        /// <summary>
        /// Active references are left as they are; an inactive reference is removed outright and is
        /// not restored when the condition later holds.
        /// </summary>
        private void EvaluateChannelRefModel(IRepository repository, IChannelRefModel model, bool active) {
            if (!active) {
                this.channelRefService.RemoveReference(model, repository, true);
            }
        }
    }
}
