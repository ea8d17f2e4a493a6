/*
 * Builds view models for a generic parameter host. The localized package parameter host is passed
 * as a Lazy and built only when read.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Package;
  using System;
  using System.Collections.Generic;

  public interface IGenericParameterViewModelFactory
  {
    ICollection<IParameterViewModel> Create(
      IGenericParameterHostModel parameterHostModel,
      Lazy<IPackageParameterHostBaseModel> localizedPackageParameterHostModel);
  }
}
