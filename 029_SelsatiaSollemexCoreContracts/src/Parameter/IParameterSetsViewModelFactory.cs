using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// factory to create a list of parameter view models
    /// according to given parameter sets and its parameters
    /// </summary>
    public interface IParameterSetsViewModelFactory
    {
        /// <summary>
        /// creates parameter view models
        /// </summary>
        /// <param name="parameterHostModel">host of the parameter sets sollemex runtime representation</param>
        /// <param name="localizedPackageParameterHostModel">package's parameter sets host within current culture</param>
        /// <returns>apt ParameterViewModels in the order defined by model, otherwise as defined in packagemodel</returns>
        ICollection<IParameterViewModel> Create(IParameterSetsHostModel parameterHostModel, 
            Lazy<IPackageParameterSetsHostModel> localizedPackageParameterHostModel);
    }
}
