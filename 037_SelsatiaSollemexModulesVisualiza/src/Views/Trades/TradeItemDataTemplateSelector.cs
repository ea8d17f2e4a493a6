/*
 * Picks the hierarchical template for trade tree items by looking up a resource key from the
 * container. Trade collections get the collection template, and every other trade gets the item
 * template.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.Visualization.Views.Trades
{
    public class TradeItemDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item is ITradeDisplayViewModel tradeItem)
            {
                var uiContainer = container as FrameworkElement;
                // Without a FrameworkElement, no resource lookup is possible.
                if(uiContainer == null) return null;

                if(tradeItem.Model.SubType.Equals(Universal.Types.TypedElementSubTypeEnum.TradeCollection))
                    return uiContainer.TryFindResource("HierarchicalDataTemplateTradeCollection") as HierarchicalDataTemplate;
                return uiContainer.TryFindResource("HierarchicalDataTemplateTradeItem") as HierarchicalDataTemplate;
            }
            // Items that are not trade display view models get no template.
            return null;
        }
    }
}
