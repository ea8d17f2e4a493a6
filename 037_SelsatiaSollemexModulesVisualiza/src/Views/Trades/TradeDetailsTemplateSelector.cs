/*
 * WPF template selector for trade details that returns one of its two template properties, chosen
 * from the trade model's sub type.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;
using Selsatia.Sollemex.Modules.Visualization.ViewModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Views.Trades
{
    public class TradeDetailsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TradeCollectionTemplate { get; set; }
        public DataTemplate TradeTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var viewModel = item as ITradeViewModel;
            if (viewModel != null)
            {
                if (viewModel.Model.SubType.Equals(TypedElementSubTypeEnum.TradeCollection))
                {
                    return TradeCollectionTemplate;
                }
            }

            // Reached for null items, for items that are not ITradeViewModel and for trades of any
            // sub type other than TradeCollection; returns null if TradeTemplate was never set.
            return TradeTemplate;
        }
    }
}
