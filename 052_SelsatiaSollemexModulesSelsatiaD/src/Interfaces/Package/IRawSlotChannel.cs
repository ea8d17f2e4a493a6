/*
 * Raw slot channel with an id, a parameter value name, an optional Default flag, one create
 * function and any number of supported functions.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawSlotChannel
    {
        string Id { get; }
        string ParameterValueName { get; }

        bool? Default { get; }

        IRawSlotCreateFunction CreateFunction{ get; }
        IEnumerable<IRawSlotSupportedFunction> SupportedFunctions { get; }
    }
}
