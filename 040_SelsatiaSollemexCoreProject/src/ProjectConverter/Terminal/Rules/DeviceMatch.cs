/*
 * Links one device identifier to its function matches, keyed by the function type id that
 * ValidateFunction looks up.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    class DeviceMatch : IDeviceMatch
    {
        public IDeviceIdentifier Identifier { get; internal set; }
        public IDictionary<int, IFunctionMatch> FuntionMapping { get; internal set; }
    }
}
