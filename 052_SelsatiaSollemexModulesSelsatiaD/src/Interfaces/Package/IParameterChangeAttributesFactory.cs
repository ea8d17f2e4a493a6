/*
 * Builds package parameter change attributes from raw change attributes passed as a params array.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IParameterChangeAttributesFactory
    {
        IEnumerable<IPackageParameterChangeAttributes> Create(params IRawParameterChangeAttributes[] parameterChangeAttributes);
    }
}
