/*
 * Chooses the data template for visualization access items by the interface each item implements.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess;
namespace Selsatia.Sollemex.Core.Ui.User {
    public class VisuAccessItemTemplateSelector : DataTemplateSelector{
        public System.Windows.DataTemplate LocationTemplate { get; set; }
        public System.Windows.DataTemplate FunctionTemplate { get; set; }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container){
            // Location is tested first, so an item that implements both interfaces gets
            // LocationTemplate; any other item gets null.
            if (item is IVisuUserLocationAccessViewModel) return LocationTemplate;
            if (item is IVisuUserFunctionAccessViewModel) return FunctionTemplate;
            return null;
        }
    }
}
