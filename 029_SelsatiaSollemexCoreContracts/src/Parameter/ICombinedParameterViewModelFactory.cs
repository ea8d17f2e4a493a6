/*
 * Builds parameter view models for a parameter host. The localized package parameter host is
 * passed as a Lazy, so it is only built if the factory reads its Value.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System;
  using System.Collections.Generic;

  public interface ICombinedParameterViewModelFactory
  {
    ICollection<IParameterViewModel> Create(
      IParameterHostBaseModel parametersHostModel,
      Lazy<Package.IPackageParameterHostBaseModel> localizedPackageParametersHostModel);
  }
}
