/*
 * Hosts the slot table: whether it is shown, its observable rows and the selected row. Both the
 * host and its rows are disposable, so the owner should call Dispose when the table goes away.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using System;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotTableHostViewModel : IDisposable
   {
      bool ShowSlotTable { get; }
      IObservableCollection<ISlotTableItemViewModel> SlotItems { get; }
      ISlotTableItemViewModel SelectedSlot { get; set; }
   }
}
