/*
 * Contract for a timer setting item view model shown in a tree, exposing its timer configuration
 * and an icon resource; implementers are disposable, so holders should dispose them.
 */
using System;

using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Universal.Items;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
   public interface ITimerSettingViewModel : IFunctionalItemViewModel, ITreeViewItem, IDisposable
   {
      ITimerConfiguration Model { get; }
      string IconResource { get; }
   }
}
