/*
 * Builds one package definitions model from several raw definitions models; the channels,
 * components, functions and alarm components factories all take it as input.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IDefinitionsFactory
    {
        PackageDefinitionsModel Create(IEnumerable<RawDefinitionsModel> definitionsRawModels);
    }
}
