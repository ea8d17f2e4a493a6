/*
 * Presents one discovered device to a WPF view: it exposes model fields, localized field captions,
 * an icon and drag-and-drop data, and follows the device's connection state in the shared
 * connection pool. The constructor registers a property observer on the pooled connection's State,
 * so each change runs ConnectionStateChanged, which caches the state and re-announces
 * ShowWarningIcon. While the cached state is PasswordRequired, the warning icon shows and
 * ResolveWarningCommand asks the connection to check authorization.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Core.DragDropTransferObjects;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Version;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.ViewModels
{
    public class DiscoveredDeviceViewModel : BindableBase, IDiscoveredDeviceViewModel, IDragSource, IDragDropInfo, IWeakEventListenerHost
    {
        /// <summary>
        /// Each use looks the connection up again by Model.Uid rather than keeping a reference to
        /// one connection object.
        /// </summary>
        private readonly IStatefulConnectionPool connectionPool;

        public DiscoveredDeviceViewModel(IDiscoveredDeviceModel model
                                            , IPropertyObserverFactory propertyObserverFactory
                                            , IStatefulConnectionPool connectionPool)
        {
            this.Model = model;
            this.connectionPool = connectionPool;
            // Created before the observer below registers itself with this instance as its
            // IWeakEventListenerHost.
            this.SymbiontCollection = new WeakEventListenerCollection();
            // The observed value's getter queries the pool again on every read, and each change in
            // State calls ConnectionStateChanged.
            propertyObserverFactory.Create(connectionPool.GetConnection(model.Uid), () => this.connectionPool.GetConnection(model.Uid).State, this.ConnectionStateChanged).Register(this);

            // Runs the handler once by hand so ConnectionState holds the current value at once;
            // without it, the property would keep its default until the first observed change.
            this.ConnectionStateChanged(this.connectionPool.GetConnection(this.Model.Uid));
        }

        public DrawingBrush Icon
        {
            get
            {
                // The brush is looked up in the main window's resources on every read;
                // TryFindResource gives null when the key is missing, and the as cast gives null
                // for any other type, so callers can receive null.
                return Application.Current.MainWindow.TryFindResource("SelsatiaIconDeviceKnxADevice") as DrawingBrush;
            }
        }

        public IDiscoveredDeviceModel Model { get; private set; }

        public ConnectionState ConnectionState { get; private set; }

        public string EntityName
        {
            get
            {
                // Explicit cast: throws InvalidCastException if the model does not implement
                // IDeviceBase.
                return ((IDeviceBase)this.Model).EntityName;
            }
        }

        public bool IsVisible
        {
            get
            {
                return true;
            }
        }

        public string DragDropMessage
        {
            get
            {
                return this.Model.ModelName;
            }
        }

        public string DeviceInformation
        {
            get
            {
                return Resource.DiscoveredDeviceViewModelTitle;
            }
        }

        public string DescriptionLogicalDeviceName
        {
            get
            {
                return Resource.DiscoveredDeviceFieldDescriptionLogicalDeviceName;
            }
        }

        public string DescriptionProductName
        {
            get
            {
                return Resource.DiscoveredDeviceFieldDecsriptionProductName;
            }
        }

        public string DescriptionType
        {
            get
            {
                return Resource.DiscoveredDeviceFieldDecsriptionType;
            }
        }

        public string DescriptionIpAddress
        {
            get
            {
                return Resource.DiscoveredDeviceFieldDecsriptionIpAddress;
            }
        }

        public string DescriptionMacAddress
        {
            get
            {
                return Resource.DiscoveredDeviceFieldDecsriptionMacAddress;
            }
        }

        public string DescriptionFirmwareVersion
        {
            get
            {
                return Resource.DiscoveredDeviceFieldDecsriptionFirmwareVersion;
            }
        }

        public string DescriptionDeviceId
        {
            get
            {
                return Resource.DiscoveredDeviceFieldDescriptionDeviceId;
            }
        }

        public string CantAddText
        {
            get
            {
                return Resource.ToolTipCantAddToCurrentSelection;
            }
        }

        public string FirmwareVersionShort
        {
            get
            {
                // The IDeviceInfo cast throws if the model lacks that interface;
                // ReduceVersionString produces the shortened form, called with its flag set to
                // false.
                return Sollemex.Universal.Version.Version.ReduceVersionString(((IDeviceInfo)this.Model).FirmwareVersion, false);
            }
        }

        public bool ShowWarningIcon
        {
            get
            {
                // Shares its test with the command's CanUnlockDevice, so the icon and the
                // command's enabled state agree; ConnectionStateChanged raises the change
                // notification for this property.
                return this.CanUnlockDevice(null);
            }
        }

        public ICommand ResolveWarningCommand
        {
            get
            {
                // A new RelayCommand is built on every read, so each binding that reads the
                // property gets its own instance.
                return new RelayCommand(this.UnlockDevice, this.CanUnlockDevice, false);
            }
        }

        public WeakEventListenerCollection SymbiontCollection { get; private set; }

        public override string ToString()
        {
            return this.EntityName;
        }

        public ISerializable CreateTransferObject()
        {
            // Drag-and-drop payload built from the model as IDeviceInfo; the cast throws if the
            // model does not implement it.
            return new DeviceInfoTransferObject((IDeviceInfo)this.Model);
        }

        private void ConnectionStateChanged(IStatefulDeviceConnection obj)
        {
            // The state is read from the pool by Uid, not from obj, so the argument is not used.
            this.ConnectionState = this.connectionPool.GetConnection(this.Model.Uid).State;
            // Only ShowWarningIcon is announced; ConnectionState itself raises no change
            // notification.
            this.RaisePropertyChanged(() => this.ShowWarningIcon);
        }

        private void UnlockDevice(object parameter)
        {
            this.connectionPool.GetConnection(this.Model.Uid).CheckAuthorization();
        }

        private bool CanUnlockDevice(object obj)
        {
            // The parameter is ignored; the result depends only on the cached ConnectionState.
            return this.ConnectionState == ConnectionState.PasswordRequired;
        }
    }
}
