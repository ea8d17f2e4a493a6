/*
 * Creates parameter view models for a host model; because the localized package host model is
 * passed as Lazy, it is built only when its Value is read.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    public interface IParameterViewModelFactory
    {
        ICollection<IParameterViewModel> Create(IParameterHostModel parameterHostModel, Lazy<IPackageParameterHostModel> localizedPackageParameterHostModel);
    }
}
