/*
 * Plain list item with index, stored value and display text; its auto-property setters never call
 * the base Set.
 */
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Parameter
{
    public class StorageAndDisplayListItemViewModel : NotifyBindableBase
    {
        public int Index { get; set; }

        public string StorageValue { get; set; }

        public string DisplayValue { get; set; }
    }
}
