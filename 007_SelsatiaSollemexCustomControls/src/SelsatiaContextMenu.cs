using System.Windows;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary> SelsatiaContextMenu </summary>
    public class SelsatiaContextMenu : System.Windows.Controls.ContextMenu
    {
        /// <summary>
        /// Getter for the SelsatiaMenuItem
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Items that are not their own containers are wrapped in a SelsatiaMenuItem rather
            // than a plain MenuItem.
            return new SelsatiaMenuItem();
        }

        /// <summary>
        /// Get the MenuItems
        /// </summary>
        /// <param name="item">SelsatiaMenuItem or Separator</param>
        /// <returns></returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // A plain MenuItem does not pass this test, so it is wrapped in a SelsatiaMenuItem
            // like any other item.
            return item is SelsatiaMenuItem || item is System.Windows.Controls.Separator;
        }
    }
}
