/*
 * Decides whether a channel reference or sub-component may be added to a component, using the
 * restrictions declared in the device package. GetComponentRestrictions walks from the model to
 * its physical device's package definition and finds the matching component or sub-component
 * definition by type URN. When it has no restrictions, the add is allowed. Otherwise each Max
 * restriction is turned into regex conditions, and ValidateMaximumCondition counts the existing
 * items that match them against the limit. Each repository lookup opens its own repository and
 * disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Components
{
    /// <summary>
    /// Service checking whether channel references and sub components can be added to a component.
    /// </summary>
    public class ComponentContentRestrictionService : IComponentContentRestrictionService
    {
        /// <summary>
        /// Dependency attribute names that pick which regexes apply: "urn" entries filter
        /// sub-component type URNs, and "referenceUrn" entries filter channel reference URNs.
        /// </summary>
        private const string urnKey = "urn";
        private const string referenceUrnKey = "referenceUrn";

        private readonly IRepositoryFactory repositoryFactory;
        private readonly IComponentService componentService;
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;

        /// <summary>
        /// Creates an instance of <see cref="ComponentContentRestrictionService"/>.
        /// </summary>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="componentService">The component service.</param>
        /// <param name="projectDevicePackageCollection">The device packages of the project.</param>
        public ComponentContentRestrictionService(
            IRepositoryFactory repositoryFactory,
            IComponentService componentService,
            IProjectDevicePackageCollection projectDevicePackageCollection)
        {
            this.repositoryFactory = repositoryFactory;
            this.componentService = componentService;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
        }

        /// <inheritdoc/>
        public IComponentContentRestrictionServiceResult CanAddChannelRef(
            IComponentModelBase componentModel,
            string referenceUrn)
        {
            // Materialised once so the null/empty test and the later per-restriction filtering
            // share one enumeration. The result is null when no matching package definition was
            // found.
            var packageRestrictionModels = GetComponentRestrictions(componentModel)?.ToList();

            if (packageRestrictionModels == null || !packageRestrictionModels.Any())
            {
                // Success results carry an empty message; only a refusal gets a formatted text.
                return new ComponentContentRestrictionServiceResult(true, "");
            }

            return CheckRestrictions(
                componentModel,
                referenceUrn,
                packageRestrictionModels,
                Resources.Resources.ComponentRestrictionMaximumChannelsFailed);
        }

        /// <inheritdoc/>
        public IComponentContentRestrictionServiceResult CanAddSubComponent(IComponentModel componentModel, string subComponentUrn)
        {
            var packageRestrictionModels = GetComponentRestrictions(componentModel)?.ToList();

            if (packageRestrictionModels == null || !packageRestrictionModels.Any())
            {
                return new ComponentContentRestrictionServiceResult(true, "");
            }

            return this.CheckRestrictions(
                componentModel,
                subComponentUrn,
                packageRestrictionModels,
                Resources.Resources.ComponentRestrictionMaximumSubComponentsFailed);
        }

        private IComponentContentRestrictionServiceResult CheckRestrictions(
            IComponentModelBase componentModel,
            string itemUrnToBeAdded,
            IEnumerable<IPackageRestrictionModel> packageRestrictionModels,
            string errorMessage)
        {
            // The resource string is used as a format with a single placeholder, filled with the
            // component's entity name or, if that is null, the URN that was being added.
            if (!CheckMaxRestriction(componentModel, itemUrnToBeAdded, packageRestrictionModels))
            {
                return new ComponentContentRestrictionServiceResult(
                    false,
                    string.Format(errorMessage, componentModel.EntityName ?? itemUrnToBeAdded));
            }

            return new ComponentContentRestrictionServiceResult(true, "");
        }

        private bool CheckMaxRestriction(
            IComponentModelBase componentModel,
            string urnToBeAdded,
            IEnumerable<IPackageRestrictionModel> packageRestrictionModels)
        {
            // Only restrictions of type Max are evaluated here; restrictions of any other type
            // never block an add.
            var maxRestrictions = packageRestrictionModels.Where(r => r.Type.Equals(RestrictionType.Max));

            foreach (var restriction in maxRestrictions)
            {
                // Both the sub-component and the channel-reference checks run for every Max
                // restriction, and the first one that fails refuses the add. For a model that is
                // not an IComponentModel the cast gives null, and ValidateMaximumCondition then
                // passes the sub-component check.
                var maxChannelChecks = GetSubComponentConditions(restriction);
                if (!CheckSubComponentMaxConditions(
                    componentModel as IComponentModel,
                    urnToBeAdded,
                    maxChannelChecks,
                    restriction.Value))
                {
                    return false;
                }

                var channelRefMaxChecks = GetChannelRefConditions(restriction);
                if (!CheckChannelRefMaxCondition(
                    componentModel,
                    urnToBeAdded,
                    channelRefMaxChecks,
                    restriction.Value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Counts only visible channel references of the component against the restriction's Value.
        /// </summary>
        private bool CheckChannelRefMaxCondition(
            IComponentModelBase componentModel,
            string urnToBeAdded,
            IEnumerable<Regex> channelRefConditions,
            int maxCount) =>
            ValidateMaximumCondition(
                componentModel,
                urnToBeAdded,
                channelRefConditions,
                GetVisibleReferences,
                GetMatchingChannelReferences,
                maxCount);

        /// <summary>
        /// Lists the existing sub-components through the component service and compares their type
        /// URNs with the conditions.
        /// </summary>
        private bool CheckSubComponentMaxConditions(
            IComponentModel componentModel,
            string urnToBeAdded,
            IEnumerable<Regex> subComponentConditions,
            int maxCount) =>
            ValidateMaximumCondition(
                componentModel,
                urnToBeAdded,
                subComponentConditions,
                this.componentService.GetSubComponents,
                GetMatchingSubComponents,
                maxCount);

        private bool ValidateMaximumCondition<TModel, TRelated>(
            TModel model,
            string urnToBeAdded,
            IEnumerable<Regex> urnRelatedConditions,
            Func<TModel, IRepository, IEnumerable<TRelated>> getRelatedModels,
            Func<IEnumerable<TRelated>, IEnumerable<Regex>, IEnumerable<TRelated>> getMatchingModels,
            int maxCount)
            where TModel : IComponentModelBase
            where TRelated : IServiceObject
        {
            // Copied to an array because the conditions are enumerated twice: once against the new
            // URN and once per existing item.
            var matchingConditions = urnRelatedConditions.ToArray();

            // A restriction applies only if one of its regexes matches the URN being added. With
            // no conditions, or no match, or a null model, the check passes.
            if (model == null || !matchingConditions.Any(condition => condition.IsMatch(urnToBeAdded)))
            {
                return true;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Counting happens inside the using block because the matching sequences are lazy
                // Where queries and must be enumerated before the repository is disposed.
                var currentRelatedModels = getRelatedModels(model, repository);
                var matchingRelatedModels = getMatchingModels(currentRelatedModels, matchingConditions);
                // The new item is not counted, so the add is allowed only while existing matches
                // are below the limit. With Value 2, one match gives 1 < 2 and is allowed, while
                // two matches give 2 < 2 and are refused. A null sequence counts as 0.
                return (matchingRelatedModels?.Count() ?? 0) < maxCount;
            }
        }

        /// <summary>
        /// A reference counts if its ReferenceUrn matches any one of the conditions.
        /// </summary>
        private IEnumerable<IChannelRefModel> GetMatchingChannelReferences(
            IEnumerable<IChannelRefModel> currentChannelRefs,
            IEnumerable<Regex> channelRefConditions) =>
            currentChannelRefs.Where(
                channelRef => channelRefConditions.Any(
                    condition => condition.IsMatch(channelRef.ReferenceUrn)));

        /// <summary>
        /// The null-conditional passes a null sub-component list through as null, which the caller
        /// counts as zero.
        /// </summary>
        private IEnumerable<ISubComponentModel> GetMatchingSubComponents(
            IEnumerable<ISubComponentModel> currentSubComponents,
            IEnumerable<Regex> subComponentConditions) =>
            currentSubComponents?.Where(
                subComponent => subComponentConditions.Any(
                    condition => condition.IsMatch(subComponent.TypeUrn)));

        /// <summary>
        /// Only conditions on Component dependencies with the Match operator are used; their "urn"
        /// dependency values become the regexes.
        /// </summary>
        private IEnumerable<Regex> GetSubComponentConditions(IPackageRestrictionModel packageRestrictionModel) =>
            packageRestrictionModel.Conditions.Where(
                    c => c.DependencyType.Equals(RestrictionDepedency.Component)
                    && c.Operator.Equals(DepedencyOperator.Match))
                .SelectMany(condition => GetDependencyEntries(condition, urnKey));

        /// <summary>
        /// Same selection for Channel dependencies, taking the "referenceUrn" values.
        /// </summary>
        private IEnumerable<Regex> GetChannelRefConditions(IPackageRestrictionModel packageRestrictionModel) =>
            packageRestrictionModel.Conditions.Where(
                    c => c.DependencyType.Equals(RestrictionDepedency.Channel)
                        && c.Operator.Equals(DepedencyOperator.Match))
                .SelectMany(condition => GetDependencyEntries(condition, referenceUrnKey));

        /// <summary>
        /// Collects the Regex value of every dependency whose Attribute equals the key exactly
        /// (ordinal, case-sensitive); other attributes are skipped.
        /// </summary>
        private IEnumerable<Regex> GetDependencyEntries(
            IPackageConditionModel packageConditionModel,
            string key)
        {
            var list = new List<Regex>();
            foreach (var packageDependencyModel in packageConditionModel.Dependencies)
            {
                if (packageDependencyModel.Attribute.Equals(key))
                {
                    list.Add(packageDependencyModel.Value);
                }
            }

            return list;
        }

        private IEnumerable<IPackageRestrictionModel> GetComponentRestrictions(IComponentModelBase componentModelBase)
        {
            var deviceModel = GetDevicePackage(componentModelBase);
            // A sub-component's restrictions are not stored on its own; they come from its
            // definition nested inside the parent component's package definition.
            if (componentModelBase is ISubComponentModel subComponentModel)
            {
                var parentModel = GetParentComponent(subComponentModel as ISubComponentModel);
                var componentDefinition = GetComponentDefinition(parentModel, deviceModel);
                // The sub-component itself, not the parent, is passed so its own TypeUrn selects
                // the nested definition.
                var subComponentDefinitions = GetSubComponentDefinition(componentModelBase, componentDefinition);

                return subComponentDefinitions?.Restrictions;
            }

            // Any model that is not a sub-component is looked up directly among the component
            // definitions.
            var packageComponentModel = GetComponentDefinition(componentModelBase, deviceModel);
            return packageComponentModel?.Restrictions;
        }

        private IPackageSubComponentModel GetSubComponentDefinition(
            IComponentModelBase componentModelBase,
            IPackageComponentModel packageComponentModel) =>
            packageComponentModel?.SubComponents.FirstOrDefault(sc => sc.TypeUrn.Equals(componentModelBase.TypeUrn));

        private IPackageComponentModel GetComponentDefinition(
            IComponentModelBase componentModelBase,
            IPackageDeviceModel packageDeviceModel)
        {
            // Only the first sub-device of the package is searched. If there are no sub-devices or
            // no component with the same TypeUrn, the result is null and the caller allows the
            // add.
            var firstSubDevice = packageDeviceModel.SubDevices.FirstOrDefault();
            return firstSubDevice?.Components.FirstOrDefault(c => c.TypeUrn.Equals(componentModelBase.TypeUrn));
        }

        private IComponentModel GetParentComponent(ISubComponentModel subComponentModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetParent<IComponentModel>(subComponentModel);
            }
        }

        private IPackageDeviceModel GetDevicePackage(IComponentModelBase componentModelBase)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var physicalDeviceModel = repository.GetParent<IPhysicalDeviceModel>(componentModelBase);
                // The physical device that owns the component supplies the PackageId used to index
                // the project's device packages.
                var projectDevicePackageModel = this.projectDevicePackageCollection[physicalDeviceModel.PackageId];
                return projectDevicePackageModel;
            }
        }

        /// <summary>
        /// Hidden channel references are filtered out, so they never count toward a maximum.
        /// </summary>
        private IEnumerable<IChannelRefModel> GetVisibleReferences(
            IComponentModelBase componentModel,
            IRepository repository)
            => repository
                .GetChildCollection<IChannelRefModel>(componentModel, QualifiedName.ChannelRefs)
                .Where(cr => cr.Visible);
    }
}
