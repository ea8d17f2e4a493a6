/*
 * Raw form of a parameter's change attributes: the dependency parameter strings and the
 * set-attribute entries to apply, both assignable only inside the assembly.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    public class RawParameterChangeAttributes: IRawParameterChangeAttributes
    {
        public IEnumerable<string> DependencyParameter { get; internal set; }
        public IEnumerable<IRawParameterSetAttribute> SetAttributes { get; internal set; }
    }
}
