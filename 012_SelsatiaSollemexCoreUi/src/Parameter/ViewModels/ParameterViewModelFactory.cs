/*
 * Builds one view model per parameter of a host model. For each parameter it looks up a factory
 * registered under its type name, falling back to the "string" factory. For parameters whose
 * ObvobexHint is not None, it also ties the new view model's Visibility to the current values of
 * the parameters it depends on. The dependency service supplies those dependencies and decides
 * whether they are met. Whenever a dependency's Value changes, that decision is made again.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Autofac.Features.Metadata;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Types;

    public class ParameterViewModelFactory : IGenericParameterViewModelFactory, IWeakEventListenerHost
    {
        /// <summary>
        /// Registered factories, told apart by their "ParameterModelType" metadata, which every
        /// registration must carry.
        /// </summary>
        private readonly IEnumerable<Meta<Func<IGenericParameterHostModel, IGenericParameterModel, Lazy<IPackageParameterHostModel>, IGenericParameterViewModel>>> parameterViewModelFactorys;
        private readonly IParameterDependencyService parameterDependencyService;

        public ParameterViewModelFactory(IEnumerable<Meta<Func<IGenericParameterHostModel, IGenericParameterModel, Lazy<IPackageParameterHostModel>, IGenericParameterViewModel>>> parameterViewModelFactorys, IParameterDependencyService parameterDependencyService)
        {
            this.parameterViewModelFactorys = parameterViewModelFactorys;
            this.parameterDependencyService = parameterDependencyService;
            WeakEventListenerCollection = new WeakEventListenerCollection();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        /// <summary>
        /// The result keeps the order of parameterHostModel.Parameters, one view model per
        /// parameter.
        /// </summary>
        public ICollection<IGenericParameterViewModel> Create(IGenericParameterHostModel parameterHostModel, Lazy<IPackageParameterHostModel> localizedPackageParameterHostModel)
        {
            IList<IGenericParameterViewModel> result = new List<IGenericParameterViewModel>();

            foreach (var parameter in parameterHostModel.Parameters)
            {
                // Dependencies are prepared for every parameter, though they are only used when
                // the hint is set.
                var dependencies = this.parameterDependencyService.PrepareParametersDependencies(parameterHostModel, parameter);

                var newParameterViewModel = GetViewModelFactory(parameter.Type).Invoke(parameterHostModel, parameter, localizedPackageParameterHostModel);
                result.Add(newParameterViewModel);

                if (parameter.ObvobexHint != ObvobexHintEnum.None)
                {
                    // Each dependency's Value change re-checks the whole dependency set, not just
                    // the parameter that changed. The observer is registered on the new view
                    // model, which therefore must implement IWeakEventListenerHost, or the cast
                    // throws.
                    dependencies.ForEach(
                        dependency =>
                        {
                            PropertyObserverFactory.CreateStatic(dependency.Item1, "Value", _ => CheckConditionValueChangedHandler(dependencies, newParameterViewModel), false).Register((IWeakEventListenerHost)newParameterViewModel);
                        });

                    // Sets the starting visibility at once, since the observers only react to
                    // later changes.
                    CheckConditionValueChangedHandler(dependencies, newParameterViewModel);
                }
            }

            return result;
        }

        /// <summary>
        /// If no factory matches, the "string" factory is used; a type of "bool" with no bool
        /// registration, for example, gets the "string" factory. More than one match for either
        /// lookup throws. The "string" lookup runs on every call, so a missing "string"
        /// registration throws even when the type itself matches.
        /// </summary>
        private Func<IGenericParameterHostModel, IGenericParameterModel, Lazy<IPackageParameterHostModel>, IGenericParameterViewModel> GetViewModelFactory(string parameterType)
        {
            var parameterViewModelFactory = this.parameterViewModelFactorys.SingleOrDefault(a => a.Metadata["ParameterModelType"].Equals(parameterType));
            var fallbackParameterViewModelFactory = this.parameterViewModelFactorys.Single(a => a.Metadata["ParameterModelType"].Equals("string")).Value;

            if (parameterViewModelFactory != null)
            {
                return parameterViewModelFactory.Value;
            }

            return fallbackParameterViewModelFactory;
        }

        /// <summary>
        /// A satisfied dependency set makes the view model Visible; otherwise it is Collapsed, so
        /// it leaves the layout.
        /// </summary>
        private void CheckConditionValueChangedHandler(IEnumerable<Tuple<IGenericParameterModel, System.Text.RegularExpressions.Regex>> dependencies, IGenericParameterViewModel parameterViewModel)
        {
            parameterViewModel.Visibility = this.parameterDependencyService.CheckSpecificDependencies(dependencies) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
