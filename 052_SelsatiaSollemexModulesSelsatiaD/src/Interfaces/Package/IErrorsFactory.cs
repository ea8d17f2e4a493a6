/*
 * Builds the package error types model for one package id from its raw error type models.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IErrorsFactory
    {
        IPackageErrorTypesModel Create(string packageId, IEnumerable<RawErrorTypeModel> rawErrorsModels);
    }
}
