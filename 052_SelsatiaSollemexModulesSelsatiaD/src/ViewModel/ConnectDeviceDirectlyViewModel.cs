/*
 * Dialog view model that takes an IP address from the user, starts discovery of it and closes with
 * that address as its result once a matching device is found. Return checks the devices already
 * discovered, then subscribes to the discovery manager's state events, shows the spinner, disables
 * input, starts discovery and arms a 15-second timer. A matching online event unsubscribes the
 * handler, stops the timer and closes the dialog. If the timer fires first, it unsubscribes, stops
 * the spinner, re-enables input and shows the error.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class ConnectDeviceDirectlyViewModel : DialogViewModelBase<string>, IConnectDeviceDirectlyViewModel
    {
        private readonly IDispatcherTimerWrapper dispatcherTimer;
        private readonly IDispatcher dispatcher;
        private readonly IDeviceDiscoveryService discoveryService;
        private readonly IDiscoveredDeviceCollection deviceCollection;
        private readonly IDeviceDiscoveryManager deviceDiscoveryManager;

        public bool Spinning
        {
            get => Get<bool>();
            set => Set(value);
        }
        public string IpAddress { get; set; }

        /// <summary>
        /// A plain auto-property that raises no change notification, unlike Spinning, IsEnabled and
        /// ErrorVisibile.
        /// </summary>
        public bool IpIsValid { get; set; }
        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }
        public Visibility ErrorVisibile
        {
            get => Get<Visibility>();
            set => Set(value);
        }

        public ICommand CancelCommand { get; set; }

        public ICommand ReturnCommand { get; set; }

        public ConnectDeviceDirectlyViewModel(IDeviceDiscoveryService deviceDiscoveryService, IDiscoveredDeviceCollection discoveredDeviceCollection,
            IDeviceDiscoveryManager deviceDiscoveryManager, IDispatcherTimerWrapper dispatcherTimer, IDispatcher dispatcher)
        {
            deviceCollection = discoveredDeviceCollection;
            this.deviceDiscoveryManager = deviceDiscoveryManager;
            this.dispatcherTimer = dispatcherTimer;
            this.dispatcher = dispatcher;
            ErrorVisibile = Visibility.Hidden;
            IsEnabled = true;
            discoveryService = deviceDiscoveryService;
            ViewName = "ConnectDeviceDirectlyView";
            // Return can run only while IpIsValid is true.
            ReturnCommand = new RelayCommand(_ => Return(), _ => IpIsValid);
            CancelCommand = new RelayCommand(_ => Cancel());
        }

        protected void Cancel() => base.Cancel();

        private void OnAddIpAddressCloseWindow(IPAddress address)
        {
            if (address.ToString().Equals(IpAddress))
            {
                deviceDiscoveryManager.StateEvent -= DeviceDiscoveryManagerOnStateEvent;

                dispatcherTimer.Tick -= TimerTick;
                dispatcherTimer.Stop();
                // Closing goes through the dispatcher at normal priority, and the entered text
                // becomes the dialog result.
                dispatcher.Action(() => Close(IpAddress), DispatcherPriority.Normal, true);
            }
        }
        private void TimerTick(object sender, EventArgs e)
        {
            deviceDiscoveryManager.StateEvent -= DeviceDiscoveryManagerOnStateEvent;

            Spinning = false;
            ErrorVisibile = Visibility.Visible;
            IsEnabled = true;
            dispatcherTimer.Tick -= TimerTick;
            dispatcherTimer.Stop();

        }

        private void Return()
        {
            // Devices discovered earlier are checked first, so an address that is already known
            // can end the dialog without a new discovery.
            deviceCollection.ForEach(device => OnAddIpAddressCloseWindow(device.Address));
            deviceDiscoveryManager.StateEvent += DeviceDiscoveryManagerOnStateEvent;

            Spinning = true;
            IsEnabled = false;
            ErrorVisibile = Visibility.Hidden;

            dispatcherTimer.Tick += TimerTick;
            // IPAddress.Parse throws on malformed text, so this line depends on the IpIsValid
            // guard on ReturnCommand.
            discoveryService.Discover(IPAddress.Parse(IpAddress));
            // The 15-second interval is set before Start, so each attempt gets the full timeout.
            dispatcherTimer.Interval = TimeSpan.FromSeconds(15);
            dispatcherTimer.Start();
        }

        private void DeviceDiscoveryManagerOnStateEvent(object sender, StateEventEventArgs stateEventEventArgs)
        {
            // Offline state events are ignored; only an online device can close the dialog.
            if (stateEventEventArgs.Online)
            {
                OnAddIpAddressCloseWindow(stateEventEventArgs.Device.Address);
            }
        }
    }
}
