/*
 * Produces display names for device data points. It accepts only models implementing
 * IDeviceDataPointModel. It looks up the channel hosting the data point, then passes channel,
 * model, setter callback and listener host to the entity localizer factory. The name therefore
 * reaches the caller only through the callback that the localizer receives.
 */
namespace Selsatia.Sollemex.Core.DataPoints
{
   using System;
   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.DataPoints;
   using Selsatia.Sollemex.Core.Contracts.Device;
   using Selsatia.Sollemex.Universal.Collections;

   /// <summary>Device data point name builder class.</summary>
   public class DeviceDataPointDisplayNameResolver : IDataPointDisplayNameResolver
   {
      private readonly IEntityLocalizerFactory entityLocalizerFactory;
      private readonly IChannelService channelService;

      /// <summary>Initializes a new instance of the <see cref="DeviceDataPointDisplayNameResolver"/> class.</summary>
      /// <param name="entityLocalizerFactory">The entity localizer factory.</param>
      /// <param name="channelService">The channel service.</param>
      public DeviceDataPointDisplayNameResolver(IEntityLocalizerFactory entityLocalizerFactory, IChannelService channelService)
      {
         this.entityLocalizerFactory = entityLocalizerFactory;
         this.channelService = channelService;
      }

      /// <inheritdoc/>
      public bool CanUpdateDisplayName(IDataPointModel dataPointModel)
      {
         return dataPointModel is IDeviceDataPointModel;
      }

      /// <inheritdoc/>
      public void UpdateDisplayName(IDataPointModel dataPointModel, Action<string> setProperty, IWeakEventListenerHost host)
      {
         var deviceDataPointModel = dataPointModel as IDeviceDataPointModel;
         // The hosting channel is fetched before the type check, so the channel service is called
         // even for a model that then fails that check.
         var hostingChannel = this.channelService.GetHostingChannel(dataPointModel);

         // The resolver factory calls this method only after CanUpdateDisplayName returned true,
         // so through that path a missing hosting channel is the case that can throw here.
         if (deviceDataPointModel == null)
         {
            throw new ArgumentException("The type of the data point model is not device data point.");
         }

         if (hostingChannel == null)
         {
            throw new ArgumentException("The data point model has no hosting channel.");
         }

         // Nothing is returned here. setProperty and host are handed on to the localizer, which is
         // responsible for setting the name.
         this.entityLocalizerFactory.Create(hostingChannel, deviceDataPointModel, setProperty, host);
      }
   }
}
