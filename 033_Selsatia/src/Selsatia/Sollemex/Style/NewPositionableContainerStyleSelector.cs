/*
 * Chooses a container style per item: a GhostItem gets GhostTemplate, and every other item, null
 * included, gets ItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Style
{
    public class NewPositionableContainerStyleSelector : StyleSelector
    {
        #region Public Properties

        public System.Windows.Style GhostTemplate { get; set; }

        public System.Windows.Style ItemTemplate { get; set; }

        #endregion

        #region Public Methods

        public override System.Windows.Style SelectStyle(object item, DependencyObject container)
        {
            if (item is GhostItem)
            {
                return GhostTemplate;
            }

            return ItemTemplate;
        }

        #endregion
    }
}
