/*
 * Removes views from Prism regions by name, releasing each view's view model along the way.
 * ClearRegions empties a fixed list of regions, and ClearViewByModel removes only the views whose
 * incarnated view model has a given Id. Every removal goes through RemoveView, which relies on
 * GetDisposableViewModel to find what to dispose. The view is detached from that object and taken
 * out of the region before the object is disposed. Views reached through ClearViews are cast to
 * FrameworkElement, so a region holding any other kind of view would throw there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Microsoft.Practices.Prism.Regions;

namespace Selsatia.Sollemex
{
    public class RegionResetter : IRegionResetter
    {
        private readonly IRegionManager regionManager;

        public RegionResetter(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        /// <summary>
        /// Each call is a no-op for a region that is not registered, so this can run before all of
        /// these regions exist.
        /// </summary>
        public void ClearRegions()
        {
            ClearViews("KnxDeviceSideBarRegion");
            ClearViews("FieldBusAddressInfoRegion");
            ClearViews("DataPointsRegion");
            ClearViews("LastChangedRegion");
            ClearViews("MessageServiceRegion");
            ClearViews("UndoRedoButtonControlRegion");
            ClearViews("UndoHistoryRegion");
            ClearViews("ProjectTilesRegion");
            ClearViews("AlarmSystemTilesRegion");
            ClearViews("MiddleRegion");
            ClearViews("DataPointCollectionRegion");
            ClearViews("CommissioningRegion");
        }

        public void ClearViewByModel(string regionName, IServiceObject model)
        {
            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                // ToList takes a snapshot because RemoveView changes the region's Views
                // collection, and enumerating it live while removing would fail.
                var frameworkElements = regionManager.Regions[regionName].Views.OfType<FrameworkElement>().ToList();
                foreach (var frameworkElement in frameworkElements)
                {
                    var viewModel = frameworkElement.DataContext as IViewModelIncarnator<IViewModel>;
                    // Views whose DataContext is not an incarnator stay in the region, as do views
                    // whose view model Id differs.
                    if (viewModel != null && viewModel.ViewModel.Id.Equals(model.Id))
                    {
                        RemoveView(regionName, frameworkElement);
                    }
                }
            }
        }

        public void ClearViews(string regionName)
        {
            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                var region = regionManager.Regions[regionName];
                if (region == null)
                {
                    return;
                }

                // The first view is taken again after every removal instead of looping with
                // foreach, because RemoveView changes Views while it runs.
                while (region.Views.Any())
                {
                    var viewToDelete = region.Views.First();
                    RemoveView(regionName, viewToDelete);
                }
            }
        }

        /// <summary>
        /// The wrapped view model takes priority: for an incarnator, only its ViewModel is checked,
        /// so an incarnator wrapping a non-disposable model yields null even if the incarnator
        /// itself is disposable.
        /// </summary>
        private static IDisposable GetDisposableViewModel(FrameworkElement frameworkElement)
        {
            // Check whether the current ViewModel needs to be disposed
            var viewModel = frameworkElement.DataContext as IViewModelIncarnator<IViewModel>;
            if (viewModel != null)
            {
                return viewModel.ViewModel as IDisposable;
            }
            return frameworkElement.DataContext as IDisposable;
        }

        private void RemoveRegion(string regionName)
        {
            if (regionManager.Regions.ContainsRegionWithName(regionName))
            {
                var frameworkElements = regionManager.Regions[regionName].Views.OfType<FrameworkElement>().ToList();
                foreach (var frameworkElement in frameworkElements)
                {
                    RemoveView(regionName, frameworkElement);
                }

                regionManager.Regions.Remove(regionName);
            }
        }

        private void RemoveView(string regionName, object viewToDelete)
        {
            var frameworkElement = (FrameworkElement)viewToDelete;

            // The disposable is looked up before DataContext is cleared, because after that the
            // view no longer refers to it.
            var disposableViewModel = GetDisposableViewModel(frameworkElement);
            // Clearing DataContext first detaches the view's bindings, so the view model is not
            // read through the view after it is disposed.
            frameworkElement.DataContext = null;

            regionManager.Regions[regionName].Remove(viewToDelete);

            if (disposableViewModel != null)
            {
                disposableViewModel.Dispose();
            }
        }
    }
}
