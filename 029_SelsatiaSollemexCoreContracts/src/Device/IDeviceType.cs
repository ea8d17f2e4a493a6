/*
 * Device type split into full, main and revision strings, plus a validity flag.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceType
    {
        string FullType { get; }

        string MainType { get; }

        string Revision { get; }

        bool IsValid { get; }
    }
}
