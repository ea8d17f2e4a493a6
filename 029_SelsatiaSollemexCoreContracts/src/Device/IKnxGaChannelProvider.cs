namespace Selsatia.Sollemex.Core.Contracts.Device
{
   /// <summary>
   /// Channel provider of the KNX group address channel of a device and its data points.
   /// </summary>
   public interface IKnxGaChannelProvider : IChannelProvider
   {
   }
}
