/*
 * Exposes the security areas from the zone service as view models kept in step with their models,
 * and tracks which area is selected. The area collection is built only when SecurityAreas is first
 * read, and its default view is sorted by each model's UiType. The selection is also lazy, so
 * reading SelectedItem can trigger building the collection. Setting SelectedItem or calling
 * SelectById replaces the selection and raises change notification through SetProperty.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

using JetBrains.Annotations;

public class ConfigureSecurityViewModel : NotifyBindableBase, IConfigureSecurityViewModel, ISelectable
{
    private readonly Lazy<IObservableCollection<ISecurityAreaViewModel>> securityAreas;

    /// <summary>
    /// Kept as a Lazy so the getter reads the same way for the computed default and for a value
    /// that was set.
    /// </summary>
    private Lazy<ISecurityAreaViewModel> selectedItem;

    public ConfigureSecurityViewModel(IZoneService zoneProvider,
                                      Func<ISecurityAreaModel, ISecurityAreaViewModel>
                                          securityAreaViewModelCreator)
    {
        // Deferring creation means the zone service is not queried until the collection is first
        // read.
        securityAreas = new Lazy<IObservableCollection<ISecurityAreaViewModel>>(
            delegate
            {
                // The third argument pairs each view model with its model by equal Id.
                IObservableCollection<ISecurityAreaViewModel> areas =
                    SyncedViewModelCollection<ISecurityAreaModel, ISecurityAreaViewModel>.Create(
                        zoneProvider.GetAllZones<ISecurityAreaModel>(),
                        securityAreaViewModelCreator,
                        (securityAreaViewModel,
                         securityAreaModel) =>
                            securityAreaModel.Id.Equals(securityAreaViewModel.Id));

                var property       = PropertyNameResolver.GetPropertyName((ISecurityAreaViewModel vm) => vm.Model);
                var propertyInModel = PropertyNameResolver.GetPropertyName((ISecurityAreaModel sam) => sam.UiType);

                // The path joins the two resolved names with a dot, so bound lists show areas in
                // ascending order of the model's UiType.
                CollectionViewSource.GetDefaultView(areas).SortDescriptions.Add(new($"{property}.{propertyInModel}", ListSortDirection.Ascending));

                return areas;
            });

        // On first read the first area is selected; with no areas, the selection is null.
        selectedItem = new Lazy<ISecurityAreaViewModel>(delegate { return SecurityAreas.FirstOrDefault(); });
    }

    public IObservableCollection<ISecurityAreaViewModel> SecurityAreas => securityAreas.Value;

    public ISecurityAreaViewModel SelectedItem
    {
        get
        {
            return selectedItem.Value;
        }

        [UsedImplicitly]
        set => SetProperty(ref selectedItem, new Lazy<ISecurityAreaViewModel>(() => value));
    }

    public void SelectById(IIdObject itemToSelect)
    {
        // With no matching area, the selection becomes null.
        SelectedItem = SecurityAreas.FirstOrDefault(a => a.Id.Equals(itemToSelect));
    }
}
