/*
 * Gives a device's name, version and type as version information.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDeviceVersionInformation
    {
        string Name { get; }
        Version Version { get; }
        string Type { get; }
    }
}
