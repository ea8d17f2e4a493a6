namespace Selsatia.Sollemex.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Item control which wraps every item in a plain ContentControl.
    /// </summary>
    public class SelsatiaItemsControl : ItemsControl
    {
        /// <summary>
        /// Every item gets a new ContentControl as its container, even when the item is itself a UI
        /// element.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ContentControl();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return false;
        }
    }
}
