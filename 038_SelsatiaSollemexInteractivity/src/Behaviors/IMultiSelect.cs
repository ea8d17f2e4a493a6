using System.Collections.ObjectModel;

namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    /// <summary>
    /// A view model that takes over a grid's live selection (see BigSizeTelerikMultiselectBehavior).
    /// </summary>
    public interface IMultiSelect
    {
        void SetSelectedItems(ObservableCollection<object> collection);
    }
}
