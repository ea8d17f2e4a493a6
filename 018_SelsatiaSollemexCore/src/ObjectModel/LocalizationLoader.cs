/*
 * Loads the localized name of a data point within a specific channel. Callers chain Load, then
 * OnLoadedUpdate, then Register; Register hands the stored channel, data point and callback to the
 * factory's channel-data-point Create, which reports the loaded name through onLoaded.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Collections;
using System;

namespace Selsatia.Sollemex.Core.ObjectModel
{
  public class LocalizationLoader : Loader
  {
    private IChannelModel channelModel;
    private IDataPointModel pointModel;
    private Action<string> onLoaded;

    public LocalizationLoader(IEntityLocalizerFactory localizerFactory) : base(localizerFactory)
    {
    }

    public LocalizationLoader Load(IChannelModel datapointChannel, IDataPointModel dataPointModel)
    {
      this.pointModel = dataPointModel;
      this.channelModel = datapointChannel;
      return this;
    }
    public LocalizationLoader OnLoadedUpdate(Action<string> onLocalizationThreadCompleted)
    {
      onLoaded = onLocalizationThreadCompleted;
      return this;
    }
    public Loader Register(IWeakEventListenerHost eventListenerHost)
    {
      EntityLocalizerFactory.Create(channelModel, pointModel, onLoaded, eventListenerHost);
      return this;
    }
  }
}
