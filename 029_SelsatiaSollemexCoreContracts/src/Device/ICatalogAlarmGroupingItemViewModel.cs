/*
 * Adds an action tooltip and a command to a catalog grouping item.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface ICatalogAlarmGroupingItemViewModel : ICatalogGroupingItemViewModel
   {
      string ActionToolTip { get; }
      ICommand GetLearnedInAlarmSystemComponentsCommand { get; }
   }
}
