/*
 * Empties Prism regions of their views and disposes the view models behind them. ClearRegions runs
 * ClearViews over a fixed set of nine region names. ClearViews and ClearViewByModel both skip
 * regions the region manager does not know. They then hand each chosen view to RemoveView, which
 * detaches the view model, removes the view and disposes the model if it is disposable.
 */
using System.Linq;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Microsoft.Practices.Prism.Regions;

namespace Selsatia.Sollemex
{
    public class RegionResetter : Selsatia.Sollemex.Universal.Interfaces.IRegionResetter
    {
        private readonly IRegionManager regionManager;

        public RegionResetter(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
        }

        public void ClearRegions()
        {
            this.ClearViews("FieldBusAddressInfoRegion");
            this.ClearViews("DataPointsRegion");
            this.ClearViews("LastChangedRegion");
            this.ClearViews("MessageServiceRegion");
            this.ClearViews("UndoRedoButtonControlRegion");
            this.ClearViews("UndoHistoryRegion");
            this.ClearViews("ProjectTilesRegion");
            this.ClearViews("MiddleRegion");
            this.ClearViews("DataPointCollectionRegion");
        }

        public void ClearViews(string regionName)
        {
            // Unknown region names are ignored, so callers may clear regions that do not exist
            // yet.
            if (!this.regionManager.Regions.ContainsRegionWithName(regionName))
            {
                return;
            }

            if (this.regionManager.Regions[regionName] == null)
            {
                return;
            }

            // Always removes the first remaining view and then checks again, because the Views
            // collection changes with each removal; the loop ends only once RemoveView has emptied
            // the region.
            while (this.regionManager.Regions[regionName].Views.Any())
            {
                var viewToDelete = this.regionManager.Regions[regionName].Views.First();

                this.RemoveView(regionName, viewToDelete);
            }
        }

        public void ClearViewByModel(string regionName, IServiceObject model)
        {
            if (!this.regionManager.Regions.ContainsRegionWithName(regionName))
            {
                return;
            }

            // Views that are not FrameworkElement are never matched. The views are copied to a list
            // first, because removing a view changes the region's Views collection.
            foreach (var viewElement in this.regionManager.Regions[regionName].Views.OfType<System.Windows.FrameworkElement>().ToList())
            {
                var viewModelIncarnator = viewElement.DataContext as Selsatia.Sollemex.Universal.Interfaces.Core.IViewModelIncarnator<Selsatia.Sollemex.Universal.Interfaces.ViewModels.IViewModel>;
                if (viewModelIncarnator != null)
                {
                    // Views are matched by view model Id, so several views bound to the same model
                    // are all removed.
                    if (viewModelIncarnator.ViewModel.Id.Equals(model.Id))
                    {
                        RemoveView(regionName, viewElement);
                    }
                }
            }
        }


        private void RemoveView(string regionName, object viewToDelete)
        {
            // Every view handed in must be a FrameworkElement, or this cast throws.
            var viewElement = (System.Windows.FrameworkElement)viewToDelete;

            // The view model is read before DataContext is cleared, and it is disposed only after
            // the view has left the region.
            var viewModelWithDispose = viewElement.DataContext as System.IDisposable;

            viewElement.DataContext = null;

            this.regionManager.Regions[regionName].Remove(viewToDelete);

            if (viewModelWithDispose != null)
            {
                viewModelWithDispose.Dispose();
            }
        }
    }
}
