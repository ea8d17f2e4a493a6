/*
 * Popup state contract with an open flag and a reopen call, which notifies changes and hosts weak
 * listeners.
 */
using Selsatia.Sollemex.Universal.Collections;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Ui.CommissioningPopup
{
    public interface ICommissioningPopUpState : INotifyPropertyChanged, IWeakEventListenerHost
    {
        bool IsCommissioningWindowOpen { get; set; }

        void ReOpenCommissioningPopup();
    }
}
