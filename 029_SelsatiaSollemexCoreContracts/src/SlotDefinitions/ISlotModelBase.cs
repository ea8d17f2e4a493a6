using System.Collections.Generic;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotModelBase : INotifyPropertyChanged
   {
      bool Enabled { get; set; }
      /// <summary>
      /// Unique identifier of the slot. Can be used to reference the slot (e.g. in ISlotHostModel.EnableSlot(...)).
      /// </summary>
      string Id { get; }
      /// <summary>
      /// Name of the slot to be displayed in the user interface.
      /// </summary>
      string          Name { get; }
      /// <summary>
      /// Specifies the parameter of the host to modify how the platform behaves when creating the slot/operation.
      /// </summary>
      string          ParameterKey { get; }
      /// <summary>
      /// Group is the grouping key and GroupName the text shown for it.
      /// </summary>
      string          Group { get; }
      string          GroupName { get; }
      /// <summary>
      /// Kept as a string, so ordering by SortId is textual: for example "10" sorts before "9".
      /// </summary>
      string SortId { get; }
      IEnumerable<ISlotChannelModel> SlotChannels { get; }
   }
}
