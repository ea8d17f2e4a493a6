/*
 * Extends a slot row with editing. It has a toggle for whether a visualization function is created
 * and a name that may be editable. Its selected operation is chosen from the available operations,
 * and it has an observable list of selected consumers. Commands cover parameter configuration,
 * reset, operation change, renaming and saving the create-function choice. Like its host view
 * model, it is disposable.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Collections;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotTableItemViewModel : ISlotItemViewModel, IDisposable
   {
      bool                  ShowCreateVisuCheckbox { get; }
      bool                  IsVisuFunctionCreated { get; set; }
      bool                  IsNameEditable { get; }
      string                EditableName { get; set; }
      string                ParameterConfigurationToolTipText { get; }
      ISlotTableOperationItemViewModel          SelectedOperation { get; set; }
      IEnumerable<ISlotTableOperationItemViewModel>   AvailableOperations { get; }
      IObservableCollection<ISlotTableConsumerViewModel>         SelectedConsumer { get; }

      ICommand              ShowParameterConfiguration { get; }
      ICommand              ResetSlotCommand { get; }
      ICommand              UpdateOperationSelectionCommand { get; }
      ICommand              UpdateItemNameCommand { get; }
      ICommand              SaveCreateFunctionCommand { get; }
   }
}
