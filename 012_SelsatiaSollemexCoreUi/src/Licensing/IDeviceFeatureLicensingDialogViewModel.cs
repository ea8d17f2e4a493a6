/*
 * Licensing dialog view model whose dialog result type is MessageDialogCommand. It declares three
 * plain EventHandler events for the ok, almost-reached and exceeded amount states, and exposes the
 * license tiles and a refresh command. Refresh-finished and view state are settable from outside,
 * and pairing plus refresh can also be started directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
    public interface IDeviceFeatureLicensingDialogViewModel : IDialogViewModel<MessageDialogCommand>
    {
        event EventHandler DeviceFeatureAmountOkEvent;

        event EventHandler DeviceFeatureAlmostReachedEvent;

        event EventHandler DeviceFeatureAmountExceededEvent;

        ICommand RefreshLicensesCommand { get; }

        bool RefreshLicensesFinished { get; set; }

        string ViewState { get; set; }

        IEnumerable<ILicensePackageTileViewModel> LicenseTiles { get; }

        void PairAndRefreshLicenses();
    }
}
