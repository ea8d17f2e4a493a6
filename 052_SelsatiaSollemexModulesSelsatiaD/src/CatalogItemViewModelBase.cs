/*
 * Base view model for catalog entries that hides or shows itself as the device library search text
 * changes. The constructor starts each item visible and expanded, and subscribes to the
 * filter-changed event. Each event runs OnDeviceLibraryFilterChanged, which for the listed catalog
 * interfaces calls FilterNameAndOrderInfo to recompute IsVisible. IsVisible, ProductName,
 * SortableValue and IsExpanded are stored through the base Get/Set pair, while the other
 * properties are plain auto-properties that subclasses fill in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice
{
    public abstract class CatalogItemViewModelBase : NotifyBindableBase
    {
        protected CatalogItemViewModelBase(IEventAggregator eventAggregator)
        {
            this.IsVisible = true;
            this.IsExpanded = true;
            IsUnusable = false;
            // The null-conditional call means no subscription is made if GetEvent returns null,
            // and the item then keeps IsVisible true.
            eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>()?.Subscribe(OnDeviceLibraryFilterChanged);
        }

        public bool IsVisible
        {
            get { return base.Get<bool>(); }
            protected set { base.Set(value); }
        }
        public bool IsUnusable { get; protected set; }
        public bool ShowOrderTemplate { get; protected set; }
        public string OrderTemplate { get; protected set; }
        public IEnumerable<string> OrderInformation { get; protected set; }
        public bool ShowOrderInformation { get; protected set; }
        public string ProductName
        {
            get { return base.Get<string>(); }
            protected set { base.Set(value); }
        }

        public string SortableValue
        {
            get { return base.Get<string>(); }
            protected set { base.Set(value); }
        }

        public bool IsExpanded
        {
            get { return base.Get<bool>(); }
            set { base.Set(value); }
        }

        public string AutomationId { get; protected set; }

        public virtual void OnDeviceLibraryFilterChanged(DeviceLibraryFilterChangedEventArgs searchChangedEventArgs)
        {
            // Only instances implementing one of these interfaces are filtered. Any other subclass
            // keeps its current visibility whatever the search text.
            if (this is IDeviceCatalogItemViewModel ||
                this is IDeviceComponentViewModel ||
                this is IDeviceSubComponentViewModel ||
                this is IDiscoveredAlarmComponentViewModel ||
                this is IDeviceFunctionViewModel ||
                this is ICatalogGroupingItemViewModel)
            {
                FilterNameAndOrderInfo(searchChangedEventArgs.SearchText);
            }
        }


        public virtual void FilterNameAndOrderInfo(string filterText)
        {
            // A null filter becomes an empty string, and Contains with an empty string is true, so
            // clearing the search makes every filtered item visible.
            string lowerText = filterText?.ToLower() ?? string.Empty;
            string lowerWithoutWhitespace = lowerText.Replace(" ", string.Empty);
            // Product name is matched with spaces kept, order information with spaces removed on
            // both sides. For the filter "AB 12", the name must contain "ab 12", but the order
            // entry "AB1 2" matches because both sides reduce to "ab12".
            bool result = (ProductName?.ToLower() ?? string.Empty).Contains(lowerText) ||
                          OrderInformation?.Any(info => info.ToLower().Replace(" ", string.Empty).Contains(lowerWithoutWhitespace)) == true;
            // Assigns only on a real change, so the setter runs only when visibility actually
            // flips.
            if (this.IsVisible != result)
            {
                IsVisible = result;
            }
        }
    }
}
