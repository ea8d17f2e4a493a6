/*
 * A replayable navigation step: it keeps the request and a region manager wrapper, and
 * ExecuteCallback navigates the request's region to its URI again. Its display name comes from the
 * breadcrumb name manager for the request URI, and changes to that name are raised again as this
 * entry's Name change.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class NavigationHistoryEntry : BindableBase, IWeakEventListener, INavigationHistoryEntry
    {
        private readonly IRegionManagerWrapper regionManagerWrapper;
        private readonly INavigationRequest navigationRequest;
        private readonly IBreadCrumbName name;

        public NavigationHistoryEntry(IRegionManagerWrapper regionManagerWrapper, INavigationRequest navigationRequest, IBreadCrumbNameManager breadCrumbNameManager)
        {
            this.name = breadCrumbNameManager.GetName(navigationRequest.RequestUri);
            this.regionManagerWrapper = regionManagerWrapper;
            this.navigationRequest = navigationRequest;
            // Copied once, so setting SkipStep later does not change the request.
            this.SkipStep = this.navigationRequest.SkipStep;
            // A fresh Guid per instance, so two entries for the same URI still count as different
            // steps when the history matches by Id.
            this.Id = Guid.NewGuid();

            // Weak listening, so the name object's event does not keep this entry alive. Only
            // changes to Name are forwarded.
            PropertyChangedEventManager.AddListener(this.name, this, nameof(this.name.Name));
        }

        public string Name
        {
            get
            {
                return this.name.Name;
            }
        }

        public string RegionName
        {
            get
            {
                return this.navigationRequest.RegionName;
            }
        }

        public Uri NavigationUri
        {
            get
            {
                return this.navigationRequest.RequestUri;
            }
        }

        public bool SkipStep { get; set; }

        public Guid Id { get; }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => this.Name);
            // Returning true tells the weak event manager the event was handled.
            return true;
        }

        public bool Is(INotifyPropertyChanged serviceObject)
        {
            return this.name.Is(serviceObject);
        }

        public void SetRegionName(string regionName)
        {
            this.navigationRequest.SetRegionName(regionName);
        }

        public void ExecuteCallback(params string[] skipQueryStrings)
        {
            // The skip keys, such as selectedId on back navigation, go to UriQuery.CreateFrom.
            // When it returns null, the request URI is used unchanged.
            var modifiedQuery = UriQuery.CreateFrom(this.navigationRequest.RequestUri?.OriginalString, skipQueryStrings);
            if (modifiedQuery != null)
            {
                this.regionManagerWrapper.RequestNavigate(this.navigationRequest.RegionName, modifiedQuery);
            }
            else
            {
                this.regionManagerWrapper.RequestNavigate(this.navigationRequest.RegionName, this.navigationRequest.RequestUri);
            }
        }
    }
}
