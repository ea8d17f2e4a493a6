/*
 * Builds a view model for each parameter of a host and controls its visibility from the values of
 * the other parameters it depends on. Each parameter's type selects a factory delegate by its
 * ParameterModelType metadata, and the "string" factory is the fallback. Each dependency pairs
 * another parameter of the same host with a regex condition. An observer on each dependency's
 * Value re-checks every condition of that parameter. A parameter is visible only when it has no
 * dependencies or when every condition matches.
 */
namespace Selsatia.Sollemex.Core.Parameter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Autofac.Features.Metadata;
    using Core.Contracts.Package;
    using Core.Contracts.Parameter;
    using Modules.Devices.Contracts;
    using Universal.Collections;
    using Universal.Extensions;
    using Universal.Helper;

    public class ParameterViewModelFactory : IParameterViewModelFactory, IWeakEventListenerHost
    {
        /// <summary>
        /// Each delegate is tagged with ParameterModelType metadata, and GetViewModelFactory
        /// matches that tag against the parameter's type string.
        /// </summary>
        private readonly IEnumerable<Meta<Func<IParameterHostModel, IParameterModel, Lazy<IPackageParameterHostModel>, IParameterViewModel>>> parameterViewModelFactorys;

        public ParameterViewModelFactory(IEnumerable<Meta<Func<IParameterHostModel, IParameterModel, Lazy<IPackageParameterHostModel>, IParameterViewModel>>> parameterViewModelFactorys)
        {
            this.parameterViewModelFactorys = parameterViewModelFactorys;
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public ICollection<IParameterViewModel> Create(IParameterHostModel parameterHostModel, Lazy<IPackageParameterHostModel> localizedPackageParameterHostModel)
        {
            IList<IParameterViewModel> parameterViewModels = new List<IParameterViewModel>();

            foreach (IParameterModel parameter in parameterHostModel.Parameters)
            {
                IList<Tuple<IParameterModel, Regex>> dependencies = new List<Tuple<IParameterModel, Regex>>();
                parameter.Dependencies.ForEach(
                    dependency => dependencies.Add(
                        new Tuple<IParameterModel, Regex>(
                            parameterHostModel.Parameters[dependency.Parameter],
                            new Regex(
                                dependency.Condition,
                                RegexOptions.IgnoreCase)
                            ))
                    );

                var newParameterViewModel = this.GetViewModelFactory(parameter.Type)(parameterHostModel, parameter, localizedPackageParameterHostModel);
                parameterViewModels.Add(newParameterViewModel);

                dependencies.ForEach(dependency =>
                    {
                        // Any one dependency changing re-runs the check over the whole
                        // dependencies list for this view model, not just the value that changed.
                        PropertyObserverFactory.CreateStatic(dependency.Item1, nameof(IParameterModel.Value), _ => this.CheckConditionValueChangedHandler(dependencies, newParameterViewModel))
                            .Register(newParameterViewModel);
                    });

                // This initial evaluation sets the visibility before any dependency value changes.
                this.CheckConditionValueChangedHandler(dependencies, newParameterViewModel);
            }

            return parameterViewModels;
        }

        private Func<IParameterHostModel, IParameterModel, Lazy<IPackageParameterHostModel>, IParameterViewModel> GetViewModelFactory(string parameterType)
        {
            // SingleOrDefault throws if two factories share the same type tag.
            var result = this.parameterViewModelFactorys.SingleOrDefault(parameterViewModelFactory => parameterViewModelFactory.Metadata["ParameterModelType"].Equals(parameterType));

            // This runs before result is checked, so a missing or duplicated "string" factory
            // throws Single's exception even when a type-specific factory was found.
            var defaultViewModelFactory = this.parameterViewModelFactorys.Single(parameterViewModelFactory => parameterViewModelFactory.Metadata["ParameterModelType"].Equals("string"));

            if (result != null)
                return result.Value;

            return defaultViewModelFactory.Value;
        }

        private void CheckConditionValueChangedHandler(IEnumerable<Tuple<IParameterModel, Regex>> dependencies, IParameterViewModel parameterViewModel)
        {
            // A null list is treated as empty, which makes the parameter visible.
            Tuple<IParameterModel, Regex>[] tmp = dependencies?.ToArray() ?? new Tuple<IParameterModel, Regex>[0];

            // The match results are combined with AND. A null dependency parameter or a null view
            // model counts as a failed condition. For example, with conditions "^1$" and "yes",
            // the values "1" and "Yes" make it visible, while "1" and "no" collapse it.
            if(tmp.Any() == false || (tmp.Any() && tmp.Select(dependency => dependency.Item1 != null && parameterViewModel != null && dependency.Item2.IsMatch(dependency.Item1.ValueString)).Aggregate((b1, b2) => b1 && b2)))
            {
                parameterViewModel.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                parameterViewModel.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
