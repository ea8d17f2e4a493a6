/*
 * Drives a device discovery button. Running the command disables the button, turns on Spinning and
 * asks the discovery service to discover. A dispatcher timer then re-enables the button and turns
 * Spinning off five seconds later. One timer instance is used for every run.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class SearchButtonViewModel : NotifyBindableBase, ISearchButtonViewModel
    {
        private readonly IDeviceDiscoveryService deviceDiscoveryService;
        /// <summary>
        /// Created with the instance and reused by each StartDiscovery call.
        /// </summary>
        private readonly DispatcherTimer dispatcherTimer = new DispatcherTimer();
        public SearchButtonViewModel(IDeviceDiscoveryService deviceDiscoveryService, string content)
        {
            Content = content;
            IsEnabled = true;
            this.deviceDiscoveryService = deviceDiscoveryService;
            // The command parameter is ignored.
            StartDiscoveryCommand = new RelayCommand(_ => StartDiscovery());
        }

        public ICommand StartDiscoveryCommand { get; }

        public string Content { get; set; }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool Spinning
        {
            get => Get<bool>();
            set => Set(value);
        }

        private void StartDiscovery()
        {
            // Five seconds, from hours 0, minutes 0, seconds 5.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 5);
            dispatcherTimer.Tick += TimerTick;
            dispatcherTimer.Start();
            Spinning = true;
            // IsEnabled stays false until TimerTick sets it back.
            IsEnabled = false;
            Spinning = true; 
            deviceDiscoveryService.Discover();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            IsEnabled = true;
            Spinning = false;
            // Stopping the timer limits each run to a single tick.
            dispatcherTimer.Stop();
        }
    }
}
