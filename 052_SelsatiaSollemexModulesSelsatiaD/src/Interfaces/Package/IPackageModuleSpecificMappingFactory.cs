/*
 * Generic factory converting raw mappings into module-specific package mappings; TMapping is
 * covariant and TRawMappings is contravariant.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IPackageModuleSpecificMappingFactory<out TMapping, in TRawMappings> where TMapping : IPackageModuleSpecificMapping
    {
        IEnumerable<TMapping> Create(IEnumerable<TRawMappings> rawMapping);
    }


}
