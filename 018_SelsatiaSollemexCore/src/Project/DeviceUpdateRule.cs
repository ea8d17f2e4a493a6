namespace Selsatia.Sollemex.Core.Project
{
    /// <summary>
    /// A forced device update: devices of the type whose major version is the given one must be
    /// brought to the target version.
    /// </summary>
    public class DeviceUpdateRule<TType, TMajorVersion, TTargetVersion>
    {
        public DeviceUpdateRule(TType type, TMajorVersion curentMajorVersion, TTargetVersion leastTargetVersion)
        {
            Type = type;
            CurentMajorVersion = curentMajorVersion;
            LeastTargetVersion = leastTargetVersion;
        }

        public TType Type { get; }

        public TMajorVersion CurentMajorVersion { get; }

        public TTargetVersion LeastTargetVersion { get; }
    }
}
