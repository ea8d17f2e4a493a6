/*
 * A parameter-set host that carries a settable slot definitions model and raises property change
 * notifications.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotHostModel : IParameterSetsHostModel, IParameterHostBaseModel, INotifyPropertyChanged
   {
      ISlotDefinitionsModel SlotDefinitions { get; set; }
   }
}
