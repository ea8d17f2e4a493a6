/*
 * Builds parameter view models for the shown parameters of a parameter-sets host and keeps each
 * one's visibility current. For each parameter, a factory delegate is picked by its
 * "ParameterModelType" metadata, with the "string" factory as fallback. After a view model is
 * created, CheckConditions sets its first visibility and registers observers on depending
 * parameter values, group Expanded flags and, when available, the physical device collection. Any
 * of these changes reruns OnConditionsUpdated. Visibility needs the host dependency conditions and
 * the group visibility to hold. For parameter ids in the static feature table, at least one device
 * must also support the mapped feature.
 */
using Autofac.Features.Metadata;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.StringComparison;
using ParameterViewModelFactoryDelegate = System.Func<Selsatia.Sollemex.Core.Contracts.Parameter.IParameterHostBaseModel,
                                                      Selsatia.Sollemex.Core.Contracts.Parameter.IParameterModel,
                                                      System.Lazy<Selsatia.Sollemex.Core.Contracts.Package.IPackageParameterHostBaseModel>,
                                                      Selsatia.Sollemex.Core.Contracts.Parameter.IParameterViewModel>;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    public class ParameterSetsViewModelFactory : IParameterSetsViewModelFactory, IWeakEventListenerHost
    {
        #region Fields
        
        /// <summary>
        /// This maps a parameter id to the device feature it needs. Ids not in the table are never
        /// limited by features. ToDictionary throws on a repeated id when the type is initialized.
        /// </summary>
        private static readonly IDictionary<string, FeatureEnum> FeatureRestrictedParameters = new[]
        {
            (parameterId : "Profile.InnerTemperature", deviceFeature : FeatureEnum.ProfileTemperatureSupport),
            (parameterId : "Profile.OuterTemperature", deviceFeature : FeatureEnum.ProfileTemperatureSupport)

        }.ToDictionary(entry => entry.parameterId, entry => entry.deviceFeature);

        /// <summary>
        /// Each delegate must carry a "ParameterModelType" metadata entry. Exactly one must be
        /// tagged "string", or GetViewModelFactory throws.
        /// </summary>
        private readonly IEnumerable<Meta<ParameterViewModelFactoryDelegate>> parameterViewModelFactories;
        private readonly IParameterDependencyService parameterDependencyService;
        private readonly IFeatureService featureService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IParameterGroupingService parameterGroupingService;

        #endregion Fields

        #region Constructors

        public ParameterSetsViewModelFactory(IEnumerable<Meta<ParameterViewModelFactoryDelegate>> parameterViewModelFactories,
                                             IParameterDependencyService parameterDependencyService,
                                             IFeatureService featureService,
                                             IDevicesCollectionProvider devicesCollectionProvider,
                                             IParameterGroupingService parameterGroupingService)
        {
            this.parameterViewModelFactories = parameterViewModelFactories;
            this.parameterDependencyService = parameterDependencyService;
            this.featureService = featureService;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.parameterGroupingService = parameterGroupingService;

            WeakEventListenerCollection = new WeakEventListenerCollection();
        }

        #endregion Constructors

        #region Properties

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns an empty list when the host has no parameter sets or the set collection is null.
        /// Only parameters with ObvobexHint Show get a view model; all others are skipped.
        /// </summary>
        public ICollection<IParameterViewModel> Create(IParameterSetsHostModel parameterSetsHostModel,
                                                       Lazy<IPackageParameterSetsHostModel> localizedPackageParameterSetsHostModel)
        {
            IList<IParameterViewModel> parameterViewModels = new List<IParameterViewModel>();

            // A null set collection and an empty one both skip the loop and return the empty list.
            if (parameterSetsHostModel.ParameterSetsModel?.Any() == true)
            {
                foreach (IParameterSetModel parameterSetModel in parameterSetsHostModel.ParameterSetsModel)
                {
                    foreach (IParameterModel parameterModel in parameterSetModel)
                    {
                        // Parameters with any other hint get no view model and no observers.
                        if (parameterModel.ObvobexHint == ObvobexHintEnum.Show)
                        {
                            // The inner Lazy is read only when the view model first touches its
                            // Value. The shared localized host is therefore not built during
                            // creation. Because the outer Lazy forwards to the caller's Lazy, that
                            // host is computed once for all view models.
                            IParameterViewModel parameterViewModel = GetViewModelFactory(parameterModel.Type)
                                                                         .Invoke(parameterSetsHostModel,
                                                                                 parameterModel,
                                                                                 new Lazy<IPackageParameterHostBaseModel>(() => localizedPackageParameterSetsHostModel.Value));
                            parameterViewModels.Add(parameterViewModel);
                            // This runs after the view model is added, so each returned view model
                            // already has its first visibility and subscriptions.
                            CheckConditions(parameterSetsHostModel, parameterViewModel);
                        }
                    }
                }
            }

            return parameterViewModels;
        }

        private ParameterViewModelFactoryDelegate GetViewModelFactory(string parameterType)
        {
            // SingleOrDefault gives null when no factory matches and throws when several do. The
            // metadata indexer throws if a factory lacks the key. Equals compares the type string
            // exactly, so case matters.
            Meta<ParameterViewModelFactoryDelegate> viewModelFactory
                    = this.parameterViewModelFactories.SingleOrDefault(factory => factory.Metadata["ParameterModelType"].Equals(parameterType));
            // The fallback is looked up on every call, even when a specific factory exists. For
            // example, a type "bool" with no registered factory resolves to the "string" factory.
            ParameterViewModelFactoryDelegate defaultViewModelFactory
                    = this.parameterViewModelFactories.Single(factory => factory.Metadata["ParameterModelType"].Equals("string")).Value;

            return viewModelFactory?.Value ?? defaultViewModelFactory;
        }

        private void CheckConditions(IParameterSetsHostModel parameterSetsHostModel,
                                     IParameterViewModel parameterViewModel)
        {
            // Null dependencies become an empty array. Cast throws if an element is not an
            // IPackageParameterDependency.
            IPackageParameterDependency[] dependencies
                        = (parameterViewModel.Model.Dependencies?.Cast<IPackageParameterDependency>().ToArray()) ?? new IPackageParameterDependency[0];

            // These are the parameters the dependency service returns for the dependencies. A
            // change to their "Value" triggers a visibility recheck.
            IParameterModel[] parameterDependingOn = this.parameterDependencyService
                                                         .FilterDependingParameters(parameterSetsHostModel, dependencies)
                                                         .ToArray();

            // These are the groups the grouping service returns for this parameter. Their Expanded
            // flag is watched below.
            IParameterGroupModel[] groupsDependingOn = this.parameterGroupingService
                                                           .FilterDependingParameters(parameterSetsHostModel, parameterViewModel.Model)
                                                           .ToArray();

            var observerFactory = new CollectionObserverFactory();

            IObservableCollection<IPhysicalDeviceModel> devices = this.devicesCollectionProvider.GetAllPhysicalDevices();
            // The pattern test also fails on a null Model. Without devices, the else branch builds
            // the same observers but leaves out the feature check.
            if (devices != null && parameterViewModel.Model is IParameterModel parameterModel)
            {
                // A change to the device collection reruns the check with the devices. Adding or
                // removing a device can therefore show or hide a feature-restricted parameter.
                observerFactory.Observe(devices)
                               .OnChangeDo(args => OnConditionsUpdated(parameterSetsHostModel, parameterViewModel, devices))
                               .Register(parameterViewModel);

                // The property is named by string, so a renamed "Value" property on the model
                // would no longer raise this observer.
                parameterDependingOn.ForEach(dependingParameter => PropertyObserverFactory.CreateStatic(dependingParameter,
                                                                                                        "Value",
                                                                                                        _ => OnConditionsUpdated(parameterSetsHostModel, parameterViewModel, devices))
                                                                                          .Register(parameterViewModel));

                groupsDependingOn.ForEach(dependingGroup => PropertyObserverFactory.CreateStatic(dependingGroup,
                                                                                                 nameof(IParameterGroupModel.Expanded),
                                                                                                 _ => OnConditionsUpdated(parameterSetsHostModel, parameterViewModel, devices))
                                                                                   .Register(parameterViewModel));

                // The && chain short-circuits. CheckFeatureConditions, which blocks on a task
                // result, runs only when the host and group conditions already hold.
                parameterViewModel.Visibility = this.parameterDependencyService.CheckHostCondition(parameterSetsHostModel, dependencies)
                                                && this.parameterGroupingService.CheckVisibility(parameterSetsHostModel, parameterViewModel.Model)
                                                && CheckFeatureConditions(parameterModel, devices)
                                                ? System.Windows.Visibility.Visible
                                                : System.Windows.Visibility.Collapsed;
            }
            else
            {
                // These observers pass no devices, so later rechecks leave out the feature check
                // too.
                parameterDependingOn.ForEach(dependingParameter => PropertyObserverFactory.CreateStatic(dependingParameter,
                                                                                                        "Value",
                                                                                                        _ => OnConditionsUpdated(parameterSetsHostModel, parameterViewModel))
                                                                                          .Register(parameterViewModel));

                groupsDependingOn.ForEach(dependingGroup => PropertyObserverFactory.CreateStatic(dependingGroup,
                                                                                                 nameof(IParameterGroupModel.Expanded),
                                                                                                 _ => OnConditionsUpdated(parameterSetsHostModel, parameterViewModel))
                                                                                   .Register(parameterViewModel));

                parameterViewModel.Visibility = this.parameterDependencyService.CheckHostCondition(parameterSetsHostModel, dependencies)
                                                && this.parameterGroupingService.CheckVisibility(parameterSetsHostModel, parameterViewModel.Model)
                                                ? System.Windows.Visibility.Visible
                                                : System.Windows.Visibility.Collapsed;
            }
        }

        private void OnConditionsUpdated(IParameterSetsHostModel parameterSetsHostModel,
                                         IParameterViewModel parameterViewModel,
                                         IObservableCollection<IPhysicalDeviceModel> devices = null)
        {
            // This is null when the model is not a generic parameter model. In that case the
            // feature check is skipped below.
            IGenericParameterModel genericParameterModel = parameterViewModel.Model as IGenericParameterModel;

            // The dependencies go to the service as they are, with no empty-array substitute for
            // null.
            parameterViewModel.Visibility = this.parameterDependencyService.CheckHostCondition(parameterSetsHostModel, (IEnumerable<IPackageParameterDependency>)parameterViewModel.Model.Dependencies)
                                            && this.parameterGroupingService.CheckVisibility(parameterSetsHostModel, parameterViewModel.Model)
                                            && (devices is null || genericParameterModel is null || CheckFeatureConditions(genericParameterModel, devices))
                                                ? System.Windows.Visibility.Visible
                                                : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// This returns true for ids outside the table. For a listed id, it returns true as soon as
        /// one device reports the feature. Example: with "Profile.InnerTemperature" and two
        /// devices, where only the second supports ProfileTemperatureSupport, the result is true.
        /// With no devices, or none supporting the feature, the result is false and the parameter
        /// collapses.
        /// </summary>
        private bool CheckFeatureConditions(IParameterModel parameter, IObservableCollection<IPhysicalDeviceModel> devices)
        {
            if (FeatureRestrictedParameters.ContainsKey(parameter.Id))
            {
                foreach (var device in devices)
                {
                    // Result blocks the calling thread until the task finishes. A faulted task
                    // surfaces here as an AggregateException.
                    var isFeatureEnabled = this.featureService.IsFeatureAvailable(device, FeatureRestrictedParameters[parameter.Id]).Result;
                    if (isFeatureEnabled)
                    {
                        return true;
                    }
                }

                return false;
            }

            return true;
        }
        #endregion Methods
    }
}
