/*
 * One mapping table per version, with rooms keyed by room type id and devices keyed by
 * DeviceIdentifier value.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    public class TerminalMapping : ITerminalMapping
    {
        public int Version { get; internal set; }
        public IDictionary<int, IRoomMatch> RoomMapping { get; internal set; }
        public IDictionary<IDeviceIdentifier, IDeviceMatch> DeviceMapping { get; internal set; }
    }
}
