/*
 * Creates the alarm system sidebar fragment view model for the device named in the navigation URI.
 * OnNavigatedTo runs the base handling, stores the device id parsed from the URI and builds a
 * fresh view model through the injected factory. IsNavigationTarget then compares later URIs
 * against that stored id.
 */
#nullable disable
using System;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Prism.Regions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

public class AlarmSystemDeviceSidebarFragmentViewModelIncarnator : ViewModelIncarnatorBase<IAlarmSystemDeviceSidebarFragmentViewModel>, IAlarmSystemDeviceSidebarFragmentViewModelIncarnator
{
    private readonly Func<IIdObject, IAlarmSystemDeviceSidebarFragmentViewModel> viewModelCreator;
    private IIdObject deviceId;

    public AlarmSystemDeviceSidebarFragmentViewModelIncarnator(Func<IIdObject, IAlarmSystemDeviceSidebarFragmentViewModel> viewModelCreator)
    {
        this.viewModelCreator = viewModelCreator;
    }

    #region IAlarmSystemDeviceSidebarFragmentViewModelIncarnator Members

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
        base.OnNavigatedTo(navigationContext);
        this.deviceId = navigationContext.Uri.GetIdObject();

        this.ViewModel = this.viewModelCreator.Invoke(this.deviceId);
    }

    /// <summary>
    /// deviceId is set only in OnNavigatedTo, so this comparison needs a prior navigation to this
    /// instance.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        return this.deviceId.Equals(navigationContext.Uri.GetIdObject());
    }

    #endregion
}
