using System.Collections.Generic;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    /// <summary>
    /// IRawParameterDatapointViewModel implementation
    /// </summary>
    public class RawParameterDatapointviewModel : RawParameterModelBase
                                                , IRawParameterDatapointViewModel
    {
        /// <summary>
        /// Possible datapoint URNs as values
        /// </summary>
        public IEnumerable<string> Values { get; internal set; }
    }
}
