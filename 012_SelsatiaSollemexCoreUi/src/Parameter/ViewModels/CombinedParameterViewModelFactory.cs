/*
 * Builds one flat list of parameter view models for a host, choosing the sub-factories by which
 * host interfaces the model implements and appending their results in turn. A host implementing
 * both the generic and the parameter-sets interfaces gets both kinds, generic ones first. Both
 * branches read the Lazy's Value, so the localized package model is always resolved here whenever
 * the host has either kind. A host implementing neither interface yields an empty list, never
 * null.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal.Extensions;

    public class CombinedParameterViewModelFactory : ICombinedParameterViewModelFactory
    {
        private readonly IParameterSetsViewModelFactory parameterSetsViewModelFactory;
        private readonly IGenericParameterViewModelFactory genericParameterViewModelFactory;

        public CombinedParameterViewModelFactory(IParameterSetsViewModelFactory parameterSetsViewModelFactory, IGenericParameterViewModelFactory genericParameterViewModelFactory)
        {
            this.parameterSetsViewModelFactory = parameterSetsViewModelFactory;
            this.genericParameterViewModelFactory = genericParameterViewModelFactory;
        }

        public ICollection<IParameterViewModel> Create(IParameterHostBaseModel parametersHostModel, Lazy<IPackageParameterHostBaseModel> localizedPackageParameterHostModel)
        {
            ICollection<IParameterViewModel> parameterViewModels = new List<IParameterViewModel>();

            // Generic view models are built when the package model is a matching generic package
            // host, or when there is no package model at all.
            if (parametersHostModel is IGenericParameterHostModel genericParameterHostModel)
            {
                if (localizedPackageParameterHostModel?.Value is IPackageParameterHostModel packageGenericParameterHostModel)
                {
                    this.genericParameterViewModelFactory
                        .Create(genericParameterHostModel, new Lazy<IPackageParameterHostBaseModel>(() => packageGenericParameterHostModel))
                        .ForEach(parameterViewModels.Add);
                }
                else if (localizedPackageParameterHostModel?.Value == null)
                {
                    // Reached when the Lazy itself is null or yields null. A non-null package
                    // model of any other type matches neither branch, so no generic view models
                    // are added.
                    this.genericParameterViewModelFactory.Create(genericParameterHostModel, null).ForEach(parameterViewModels.Add);
                }
            }

            if (parametersHostModel is IParameterSetsHostModel parameterSetsHostModel)
            {
                // Parameter-set view models need a matching package model. Without one, this host
                // contributes none of them, even if it has parameter sets.
                if (localizedPackageParameterHostModel?.Value is IPackageParameterSetsHostModel packageParameterSetsHostModel)
                {
                    this.parameterSetsViewModelFactory
                        .Create(parameterSetsHostModel, new Lazy<IPackageParameterSetsHostModel>(() => packageParameterSetsHostModel))
                        .ForEach(parameterViewModels.Add);
                }
            }

            return parameterViewModels;
        }
    }
}
