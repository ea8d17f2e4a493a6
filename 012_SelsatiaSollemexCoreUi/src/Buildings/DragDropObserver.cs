namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Sollemex.Universal.Mvvm;

    /// <summary>
    ///     Class DragDropObserver.
    /// </summary> 
    public class DragDropObserver : NotifyBindableBase, IDragDropObserver
    {
        /// <summary>
        ///     Gets or sets a value indicating whether multiselect drop is in progress.
        /// </summary>
        /// <value><c>true</c> if multiselect drop in progress; otherwise, <c>false</c>.</value>
        public bool MultiselectDropInProgress
        {
            // Raises a property change through the base class, so bindings can react when a
            // multiselect drop starts or ends.
            get => Get<bool>();
            set => Set(value);
        }
    }
}
