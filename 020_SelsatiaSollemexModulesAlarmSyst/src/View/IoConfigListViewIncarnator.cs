/*
 * Selects an IO device and one of its channels from the navigation URI. After base navigation it
 * reads the UriOfSubItemToSelect query value. Only when that value is present does it resolve the
 * device from the URI and select it in the list view model. The channel is then selected inside
 * the device view model that comes back. Each step stops quietly when the previous one yields
 * null.
 */
using System;
using System.Linq.Expressions;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Prism.Common;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// This class takes care of the ViewModel which initializes the depending views during navigation.
    /// </summary>
    public class IoConfigListViewIncarnator : ContextFreeViewModelIncarnator<IIoConfigListViewModel>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="IoConfigListViewIncarnator"/>.
        /// </summary>
        /// <param name="viewModel">The concrete instance of <see cref="IIoConfigListViewModel"/>.</param>
        public IoConfigListViewIncarnator(IIoConfigListViewModel viewModel) : base(viewModel)
        {
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // A missing query, a missing key or a non-string value all end up as null here,
            // because of `?.` and `as`.
            var uriOfSubItemToSelectString = 
                UriParsingHelper.ParseQuery(navigationContext.Uri)?["UriOfSubItemToSelect"] as string;

            if (!string.IsNullOrEmpty(uriOfSubItemToSelectString))
            {
                // The device is resolved from the whole URI through GetItemToSelect, separately
                // from the query string read above.
                var ioDeviceToSelect = navigationContext.Uri.GetItemToSelect();

                if (ioDeviceToSelect != null)
                {
                    // The returned device view model is the one whose channel is selected next. A
                    // null result means no matching device and ends the process.
                    var ioDeviceViewModel = ViewModel.SetSelectedIoDeviceById(ioDeviceToSelect);

                    if(ioDeviceViewModel != null)
                    {
                        // The channel id wraps the raw query string with a null second argument.
                        var channelUriToSelect = new IdObject(uriOfSubItemToSelectString, null);
                        ioDeviceViewModel.SetSelectedChannelById(channelUriToSelect);
                    }
                }                
            }
        }

    }
}
