/*
 * Binds the secure device access settings view, with its URI, user name, password and state, to an
 * ISdaDeviceDiscoveryClient through three commands. Connect passes the entered values to the
 * client and copies the client's State back. Discover and KNX enabling are allowed only while the
 * client reports a connection, and Connect only while it does not.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Properties;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.ViewModel
{
    public class ConnectionSettingsViewModel : NotifyBindableBase, IConnectionSettingsViewModel
    {
        private readonly ISdaDeviceDiscoveryClient sdaDeviceDiscoveryClient;

        public ConnectionSettingsViewModel(ISdaDeviceDiscoveryClient sdaDeviceDiscoveryClient, IDiscoveredDeviceViewModelCollection discoveredDevices)
        {
            DiscoveredDevices = discoveredDevices;
            this.sdaDeviceDiscoveryClient = sdaDeviceDiscoveryClient;

            ConnectCommand = new RelayCommand(Connect, CanConnect);
            DiscoverCommand = new RelayCommand(Discover, CanDiscover);

            EnableKNXCommand = new RelayCommand(EnableKNx, CanEnableKnx);
        }

        public IDiscoveredDeviceViewModelCollection DiscoveredDevices { get; }

        public string HeaderIconResourceName => null;

        public string Title => Resources.SecureDeviceAccess;

        public ICommand SaveCommand { get; private set; }
        public ICommand ConnectCommand { get; private set; }
        public ICommand DiscoverCommand { get; private set; }
        public ICommand EnableKNXCommand { get; private set; }

        public string Uri 
        { 
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string UserName 
        { 
            get { return Get<string>(); } 
            set { Set(value); } 
        }

        public string Password 
        { 
            get { return Get<string>(); } 
            set { Set(value); } 
        }

        public string State
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        private void Connect(object obj)
        {
            sdaDeviceDiscoveryClient.Connect(UserName, Password, Uri);
            // The client's State is read only here, right after Connect, so the view shows the
            // state as it was at that moment.
            State = sdaDeviceDiscoveryClient.State;
        }

        private bool CanConnect(object obj)
        {
            // Connect is offered only while the client is not connected, and Discover and
            // EnableKNX only while it is, so the two groups are never enabled together.
            return !sdaDeviceDiscoveryClient.IsConnected;
        }

        private void Discover(object obj)
        {
            // Starts discovery without passing a target address.
            sdaDeviceDiscoveryClient.Start();
        }

        private bool CanDiscover(object obj)
        {
            return sdaDeviceDiscoveryClient.IsConnected;
        }

        private bool CanEnableKnx(object obj)
        {
            return sdaDeviceDiscoveryClient.IsConnected;
        }

        private void EnableKNx(object obj)
        {
            sdaDeviceDiscoveryClient.EnableKNX();
        }
    }
}
