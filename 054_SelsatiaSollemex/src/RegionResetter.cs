/*
 * Removes views from Prism regions reached through a region manager wrapper, and detaches and
 * disposes their view models as it goes. A fixed list of region names and a growing list of
 * registered controls are shared by every method and exempt their entries from clearing.
 * ClearRegions sweeps every region whose name is not listed, then clears "MiddleRegion" on its
 * own, because ClearViews makes an exception for that one listed name. ClearViewByModel instead
 * removes only the views whose view model has a given Id. Both paths end in RemoveView, which
 * reads the disposable view model, clears DataContext, removes the view and then disposes the view
 * model, in that order.
 */
namespace Selsatia.Sollemex
{
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;
    using Interactivity;
    using Prism.Regions;
    using Universal.Interfaces;
    using Universal.Interfaces.Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class RegionResetter : IRegionResetter
    {
        private readonly IRegionManagerWrapper regionManager;

        private readonly IControlResetter controlResetter;

        /// <summary>
        /// Region names that are skipped by clearing; matching is exact and case-sensitive.
        /// </summary>
        private readonly List<string> regionBlackList = new List<string>();

        /// <summary>
        /// Controls passed to AddUndisposableControl; RemoveView leaves them in their region and
        /// ClearViews does not reset their children.
        /// </summary>
        private readonly List<Control> controlBlackList = new List<Control>();

        public RegionResetter(IRegionManagerWrapper regionManager, IControlResetter controlResetter)
        {
            this.controlResetter = controlResetter;
            this.regionManager = regionManager;
            // "MiddleRegion" is listed here, but ClearViews still clears it by name, so only
            // ClearRegions' filter and ClearViewByModel skip it.
            regionBlackList.Add("ModalRegion");
            regionBlackList.Add("ProjectTilesRegion");
            regionBlackList.Add("TopRegion");
            regionBlackList.Add("HeaderRegion");
            regionBlackList.Add("MiddleRegion");
            regionBlackList.Add("TopRigth");
            regionBlackList.Add("DataPointHostRegion");
            regionBlackList.Add("FieldBusAddressInfoRegion");
            regionBlackList.Add("DataPointCollectionRegion");
        }

        public void ClearRegions()
        {
            // Materialised first so the filter is evaluated once before any views are removed.
            List<IRegion> regions = regionManager.Regions.Where(r => !regionBlackList.Contains(r.Name)).ToList();
            foreach (IRegion region in regions)
            {
                ClearViews(region.Name);
            }

            ClearViews("MiddleRegion");
            // Runs after all region views are removed, and is followed by a forced full garbage
            // collection.
            controlResetter.ClearUnreachableViews();
            GC.Collect();
        }

        /// <summary>
        /// Does nothing if the region is unknown or listed, including "MiddleRegion", since there
        /// is no exception for it here.
        /// </summary>
        public void ClearViewByModel(string regionName, IServiceObject model)
        {
            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                if (regionBlackList.Contains(regionName))
                {
                    return;
                }

                // Copied to a list because RemoveView modifies the region's Views during the loop;
                // views that are not FrameworkElement are skipped.
                IEnumerable<FrameworkElement> views = regionManager.Regions[regionName].Views.OfType<FrameworkElement>().ToList();
                {
                    foreach (FrameworkElement view in views)
                    {
                        var viewModelWrapper = view.DataContext as IViewModelIncarnator<IViewModel>;
                        // Views whose DataContext is not this wrapper type are skipped; every
                        // matching view is removed, not just the first.
                        if (viewModelWrapper != null && viewModelWrapper.ViewModel.Id.Equals(model.Id))
                        {
                            RemoveView(regionName, view);
                        }
                    }
                }
            }
        }

        public void AddUndisposableControl(Control value)
        {
            controlBlackList.Add(value);
        }

        public void ClearViews(string regionName)
        {
            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                // A name can be registered while its region resolves to null; then nothing is
                // cleared.
                if (regionManager.Regions[regionName] == null)
                {
                    return;
                }

                // For example, "MiddleRegion" passes this check and is cleared, while "TopRegion"
                // returns here.
                if (regionName != "MiddleRegion" && regionBlackList.Contains(regionName))
                {
                    return;
                }

                // Snapshot taken because RemoveView removes entries from Views while this loop
                // runs.
                IEnumerable<object> views = regionManager.Regions[regionName].Views.ToList();
                {
                    foreach (object view in views)
                    {
                        RemoveView(regionName, view);
                        var castedView = view as Control;
                        // Registered controls were already left in place by RemoveView, and their
                        // children are not reset either.
                        if (castedView != null && !controlBlackList.Contains(castedView))
                        {
                            controlResetter.ClearViewChildren(castedView);
                        }
                    }
                }
            }
        }

        private void RemoveView(string regionName, object viewToDelete)
        {
            var control = viewToDelete as Control;
            if (control != null && this.controlBlackList.Contains(control))
            {
                return;
            }

            // Any view that gets past the control check must be a FrameworkElement, otherwise this
            // cast throws InvalidCastException.
            var frameWorkElement = (FrameworkElement)viewToDelete;
            // Read while DataContext is still set, because the next line clears it.
            var disposableViewModel = this.controlResetter.GetDisposableViewModel(frameWorkElement);  
            frameWorkElement.DataContext = null;
            
            this.regionManager.Regions[regionName].Remove(viewToDelete);
            // Disposal comes last, after the view is detached and out of the region.
            if (disposableViewModel != null)
            {
                disposableViewModel.Dispose();
            }
        }
    }
}
