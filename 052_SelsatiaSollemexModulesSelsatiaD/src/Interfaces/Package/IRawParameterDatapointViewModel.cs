/*
 * Raw data point parameter carrying a list of string values.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterDatapointViewModel : IRawParameterModelBase
    {
        IEnumerable<string> Values { get; }
    }
}
