/*
 * Runs the base navigation handling, then reads the "context" string from the navigation
 * parameters and hands it to the injected view configurations.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class TagIncarnator : ViewModelIncarnatorBase
    {
        private readonly IEnumerable<IViewConfiguration> viewConfigurations;

        public TagIncarnator(IEnumerable<IViewConfiguration> viewConfigurations)
        {
            this.viewConfigurations = viewConfigurations;
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            var context = (string)navigationContext.Parameters["context"];
            // Each configuration gets the same context value, in enumeration order.
            viewConfigurations.ForEach(vc => vc.Configure(context));
        }
    }
}
