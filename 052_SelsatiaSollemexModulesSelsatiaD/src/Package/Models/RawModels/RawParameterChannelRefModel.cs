using System.Collections.Generic;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    /// <summary>
    /// IRawParameterChannelRefModel implementation
    /// </summary>
    public class RawParameterChannelRefModel : RawParameterModelBase
                                                , IRawParameterChannelRefModel
    {
        /// <summary>
        /// Possible channel URNs as values
        /// </summary>
        public IEnumerable<string> Values { get; internal set; }
    }
}
