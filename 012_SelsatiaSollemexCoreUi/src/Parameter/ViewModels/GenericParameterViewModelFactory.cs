/*
 * Creates one view model per generic parameter, using the registered factory whose
 * "ParameterModelType" metadata equals the parameter's type and otherwise the "string" factory.
 * Parameters with a hint get their visibility computed from three checks: dependency conditions,
 * group visibility and, for profile hosts, feature availability on the physical devices. Observers
 * on depending parameters' Value, depending groups' Expanded and, for profiles, the device
 * collection are registered on the view model. Each of these observers reruns OnConditionsUpdated,
 * which repeats the same checks so visibility stays current after creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autofac.Features.Metadata;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels {
    public class GenericParameterViewModelFactory : IGenericParameterViewModelFactory, IWeakEventListenerHost {
		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(GenericParameterViewModelFactory));
        /// <summary>
        /// Maps a parameter id to the device feature it needs. Such a parameter passes the feature
        /// check only if at least one physical device has that feature. Ids not in this map always
        /// pass.
        /// </summary>
        private static readonly IDictionary<string, FeatureEnum> FeatureRestrictedParameters =
            new[] {
				new { ParameterId = "Profile.InnerTemperature", DeviceFeature = FeatureEnum.ProfileTemperatureSupport },
				new { ParameterId = "Profile.OuterTemperature", DeviceFeature = FeatureEnum.ProfileTemperatureSupport }
            }.ToDictionary(entry => entry.ParameterId, entry => entry.DeviceFeature);

        /// <summary>
        /// These are Autofac Meta entries. Each is looked up by its "ParameterModelType" metadata
        /// value, which is compared against the parameter's Type string.
        /// </summary>
        private readonly IEnumerable<Meta<Func<IParameterHostBaseModel, IParameterModel, Lazy<IPackageParameterHostBaseModel>, IParameterViewModel>>> parameterViewModelFactories;
        private readonly IParameterDependencyService parameterDependencyService;
        private readonly IFeatureService featureService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IParameterGroupingService parameterGroupingService;

        public GenericParameterViewModelFactory(
            IEnumerable<Meta<Func<IParameterHostBaseModel, IParameterModel, Lazy<IPackageParameterHostBaseModel>, IParameterViewModel>>> parameterViewModelFactories,
            IParameterDependencyService parameterDependencyService,
            IFeatureService featureService,
            IDevicesCollectionProvider devicesCollectionProvider,
            IParameterGroupingService parameterGroupingService) {
            this.parameterViewModelFactories = parameterViewModelFactories;
            this.parameterDependencyService = parameterDependencyService;
            this.featureService = featureService;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.parameterGroupingService = parameterGroupingService;
            WeakEventListenerCollection = new WeakEventListenerCollection();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        /// <summary>
        /// The returned list keeps the order of parameterHostModel.Parameters, with exactly one
        /// entry per parameter.
        /// </summary>
        public ICollection<IParameterViewModel> Create(IGenericParameterHostModel parameterHostModel, Lazy<IPackageParameterHostBaseModel> localizedPackageParameterHostModel) {
			IList<IParameterViewModel> viewModels = new List<IParameterViewModel>();

			foreach (IGenericParameterModel parameter in parameterHostModel.Parameters)
                {
					// Every parameter gets a view model, but only those with a OBVOBEX hint get
					// visibility wiring; the rest keep whatever visibility their factory gave
					// them.
					IParameterViewModel parameterViewModel = this.GetViewModelFactory(parameter.Type).Invoke(parameterHostModel, parameter, localizedPackageParameterHostModel);
					viewModels.Add(parameterViewModel);
					if (parameter.ObvobexHint != ObvobexHintEnum.None)
                    {
						this.CheckConditions(parameterHostModel, parameterViewModel);
                    }
                }
	        return viewModels;
		}

        private Func<IParameterHostBaseModel, IGenericParameterModel, Lazy<IPackageParameterHostBaseModel>, IParameterViewModel> GetViewModelFactory(string parameterType) {
			// SingleOrDefault gives null when no factory is registered for the type, and it throws
			// when two factories share the same metadata value.
			Meta<Func<IParameterHostBaseModel, IParameterModel, Lazy<IPackageParameterHostBaseModel>, IParameterViewModel>> factory = this.parameterViewModelFactories.SingleOrDefault(factory => factory.Metadata["ParameterModelType"].Equals(parameterType));
            // The "string" factory is resolved on every call, even when a specific match exists.
            // Because Single is used, exactly one registration with "string" metadata must exist
            // or this line throws.
            Func<IParameterHostBaseModel, IParameterModel, Lazy<IPackageParameterHostBaseModel>, IParameterViewModel> factoryMethod = this.parameterViewModelFactories.Single( factory => factory.Metadata["ParameterModelType"].Equals("string")).Value;
            if (factory != null) {
                return factory.Value;
            }
			return factoryMethod;
        }

        private void CheckConditions(IGenericParameterHostModel parameterHostModel, IParameterViewModel parameterViewModel) {
            // Null dependencies become an empty array, so the filter finds no depending parameters
            // and the host condition check receives an empty set.
            IPackageParameterDependency[] dependencies = parameterViewModel.Model.Dependencies?.Cast<IPackageParameterDependency>().ToArray();
            if (dependencies == null) {
                dependencies = Array.Empty<IPackageParameterDependency>();
            }
            // These are the models whose changes can alter this parameter's visibility: parameters
            // through their Value and groups through their Expanded state.
            IParameterModel[] dependingParameters = parameterDependencyService.FilterDependingParameters(parameterHostModel, dependencies).ToArray();
            IParameterGroupModel[] dependingGroups = parameterGroupingService.FilterDependingParameters(parameterHostModel, parameterViewModel.Model).ToArray();

            // The device-aware path needs three things: a profile host, a non-null device
            // collection and a generic parameter model. If any is missing, control falls through
            // to the plain path below, which never applies the feature check.
            if (parameterHostModel is IProfileModel) {
                IObservableCollection<IPhysicalDeviceModel> devices = devicesCollectionProvider.GetAllPhysicalDevices();
                if (devices != null) {
                    if (parameterViewModel.Model is IGenericParameterModel parameter) {
                        // Adding or removing devices can change whether any device offers a
                        // required feature, so collection changes also trigger a recalculation.
                        new CollectionObserverFactory()
                            .Observe(devices)
                            .OnChangeDo(_ => this.OnConditionsUpdated(parameterHostModel, parameterViewModel, devices))
                            .Register(parameterViewModel);
                        dependingParameters
                            .ForEach(dependingParameter =>
                                PropertyObserverFactory.CreateStatic(dependingParameter, "Value", _ => this.OnConditionsUpdated(parameterHostModel, parameterViewModel, devices), false)
                                    .Register(parameterViewModel));
                        dependingGroups
                            .ForEach(dependingGroup =>
                                PropertyObserverFactory.CreateStatic(dependingGroup, nameof(IParameterGroupModel.Expanded), _ => this.OnConditionsUpdated(parameterHostModel, parameterViewModel, devices), false)
                                    .Register(parameterViewModel));

                        // This sets the initial visibility; the observers above keep it updated
                        // afterwards. The return stops the plain path below from registering a
                        // second set of observers.
                        parameterViewModel.Visibility = parameterDependencyService.CheckHostCondition(parameterHostModel, dependencies)
                                                        && parameterGroupingService.CheckVisibility(parameterHostModel, parameterViewModel.Model)
                                                        && this.CheckFeatureConditions(parameter, devices)
                            ? System.Windows.Visibility.Visible
                            : System.Windows.Visibility.Collapsed;

                        return;
                    }
                }
            }

            // These observers omit the devices argument, so OnConditionsUpdated skips the feature
            // check here as well.
            dependingParameters
                .ForEach(dependingParameter =>
                    PropertyObserverFactory.CreateStatic(dependingParameter, "Value", _ => this.OnConditionsUpdated(parameterHostModel, parameterViewModel), false)
                        .Register(parameterViewModel));
            dependingGroups
                .ForEach(dependingGroup =>
                    PropertyObserverFactory.CreateStatic(dependingGroup, nameof(IParameterGroupModel.Expanded), _ => this.OnConditionsUpdated(parameterHostModel, parameterViewModel), false)
                        .Register(parameterViewModel));


            parameterViewModel.Visibility = parameterDependencyService.CheckHostCondition(parameterHostModel, dependencies)
                                            && parameterGroupingService.CheckVisibility(parameterHostModel, parameterViewModel.Model) 
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// The third condition passes whenever devices is null or the model is not generic. This
        /// keeps plain-path updates consistent with their initial visibility, which also ignored
        /// features.
        /// </summary>
        private void OnConditionsUpdated(IGenericParameterHostModel parameterHostModel, IParameterViewModel parameterViewModel, IObservableCollection<IPhysicalDeviceModel> devices = null) {
            IGenericParameterModel parameter = parameterViewModel.Model as IGenericParameterModel;
            parameterViewModel.Visibility = parameterDependencyService.CheckHostCondition(parameterHostModel, (IEnumerable<IPackageParameterDependency>)parameterViewModel.Model.Dependencies)
                                            && parameterGroupingService.CheckVisibility(parameterHostModel, parameterViewModel.Model)
                                            && (devices == null || parameter == null || this.CheckFeatureConditions(parameter, devices)) 
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Example: for "Profile.InnerTemperature" with two devices, where only the second has
        /// ProfileTemperatureSupport, the loop returns true on the second device. With no devices
        /// the result is false, and any unmapped id returns true.
        /// </summary>
        private bool CheckFeatureConditions(IGenericParameterModel parameter, IObservableCollection<IPhysicalDeviceModel> devices) {
            if (FeatureRestrictedParameters.ContainsKey(parameter.Id)) {
                foreach (IPhysicalDeviceModel device in devices) {

                    // Result blocks until each feature query completes, checking devices one at a
                    // time and stopping at the first available one.
                    if (featureService.IsFeatureAvailable(device, FeatureRestrictedParameters[parameter.Id]).Result) {
                        return true;
                    }
                }

                return false;
            }

            return true;
        }
    }
}
