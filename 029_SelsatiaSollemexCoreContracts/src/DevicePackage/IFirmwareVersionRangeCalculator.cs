/*
 * Computes integer minimum and maximum bounds from a version given as a Version or a string.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface IFirmwareVersionRangeCalculator
    {
        int CalculateMinimum(Version version);
        int CalculateMinimum(string version);
        int CalculateMaximum(Version version);
        int CalculateMaximum(string version);
    }
}
