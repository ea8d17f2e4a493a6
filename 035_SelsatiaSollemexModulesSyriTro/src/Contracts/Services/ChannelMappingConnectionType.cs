namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// How a channel mapping is connected, as kept by name in its Obvobex connection type parameter.
    /// </summary>
    public enum ChannelMappingConnectionType
    {
        Auto,
        DeviceFeatures,
        SlotToChannel,
        None
    }
}
