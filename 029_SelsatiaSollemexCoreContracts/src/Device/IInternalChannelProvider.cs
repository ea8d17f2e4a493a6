namespace Selsatia.Sollemex.Core.Contracts.Device
{
   /// <summary>
   /// Channel provider of the internal data point channel of a device and its data points.
   /// </summary>
   public interface IInternalChannelProvider : IChannelProvider
   {
   }
}
