/*
 * A slot made up of contained slots that are referenced by id, with a default parameter value and
 * change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface IMergedSlotModel : ISlotModelBase, INotifyPropertyChanged
   {
      string              ParameterValueDefault { get; }
      IEnumerable<IContainedSlotModel> ContainedSlots { get; }
   }
}
