/*
 * Removes views from named Prism regions through a region manager wrapper, disposing their view
 * models and handing their children to a control resetter. Region names on a fixed black list are
 * left alone, with MiddleRegion as the one exception that ClearViews still clears. Controls
 * registered through AddUndisposableControl stay in place when RemoveView runs, while
 * ForceRemoveView removes a view without that check. ClearRegions sweeps every unlisted region,
 * then MiddleRegion and AssistantBuildingNavigation, then asks the control resetter to clear
 * unreachable views.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Prism.Regions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex
{
    public class RegionResetter : IRegionResetter
    {
        private readonly IRegionManagerWrapper regionManager;

        /// <summary>
        /// Region names that ClearViews and ClearViewByModel skip; it is filled only in the
        /// constructor and is not changed afterwards.
        /// </summary>
        private readonly List<string> regionBlackList = new List<string>();

        /// <summary>
        /// Controls that RemoveView leaves in their region and whose children ClearViews does not
        /// clear; each AddUndisposableControl call appends one entry, duplicates included.
        /// </summary>
        private readonly List<Control> controlBlackList = new List<Control>();

        private readonly IControlResetter controlResetter;

        public RegionResetter(IRegionManagerWrapper regionManager, IControlResetter controlResetter)
        {
            this.controlResetter = controlResetter;
            this.regionManager = regionManager;

            this.regionBlackList.Add("ModalRegion");
            this.regionBlackList.Add("ProjectTilesRegion");
            this.regionBlackList.Add("TopRegion");
            this.regionBlackList.Add("MiddleRegion");
            this.regionBlackList.Add("TopRigth");
            this.regionBlackList.Add("DataPointHostRegion");
            this.regionBlackList.Add("FieldBusAddressInfoRegion");
            this.regionBlackList.Add("DataPointCollectionRegion");
            this.regionBlackList.Add("PopUpRegionMessageService");
            this.regionBlackList.Add("PopUpRegionQuickNavigation");
        }

        public void ClearRegions()
        {
            // Listed regions are filtered out here, so MiddleRegion is skipped by this loop and is
            // cleared only by the explicit call below.
            foreach (IRegion region in this.regionManager.Regions.Where(r => !this.regionBlackList.Contains(r.Name)).ToList())
            {
                this.ClearViews(region.Name);
            }

            // middle region is handled seperately
            this.ClearViews("MiddleRegion");

            // ClearViews does nothing when no region of this name exists, so this call has no
            // effect if the region is absent.
            this.ClearViews("AssistantBuildingNavigation");

            this.controlResetter.ClearUnreachableViews();

            // do not remove this
            GC.Collect();
        }

        public void ClearViewByModel(string regionName, IServiceObject model)
        {
            if (this.regionManager.Regions.ContainsRegionWithName(regionName))
            {
                if (this.regionBlackList.Contains(regionName))
                {
                    return;
                }

                // The views are copied with ToList because RemoveView removes entries from this
                // same collection while the loop runs.
                foreach (var frameworkElement in this.regionManager.Regions[regionName].Views.OfType<FrameworkElement>().ToList())
                {
                    // Only views whose DataContext is an IViewModelIncarnator<IViewModel> can
                    // match; any other view is skipped. Every view whose ViewModel.Id equals
                    // model.Id is removed, so several matching views are all removed.
                    var incaronator = frameworkElement.DataContext as IViewModelIncarnator<IViewModel>;

                    if (incaronator != null && incaronator.ViewModel.Id.Equals(model.Id))
                    {
                        this.RemoveView(regionName, frameworkElement);
                    }
                }
            }
        }

        public void AddUndisposableControl(Control value)
        {
            this.controlBlackList.Add(value);
        }

        /// <summary>
        /// Removes the first view whose Name equals viewName through ForceRemoveView, so neither
        /// black list is checked and the returned disposable is not disposed here.
        /// </summary>
        public void ClearViewFromRegion(string viewName, string regionName)
        {
            if (this.regionManager.Regions.ContainsRegionWithName(regionName))
            {
                var view = this.regionManager.Regions[regionName].Views.OfType<FrameworkElement>()
                    .FirstOrDefault(frameworkElement => frameworkElement.Name == viewName);

                if (view != null)
                {
                    this.ForceRemoveView(regionName, view);
                }
            }
        }

        public void ClearViews(string regionName)
        {
            if (this.regionManager.Regions.ContainsRegionWithName(regionName))
            {
                if (this.regionManager.Regions[regionName] == null)
                {
                    return;
                }

                // MiddleRegion bypasses the black list so that ClearRegions can clear it
                // explicitly; every other listed region keeps its views.
                if (regionName != "MiddleRegion")
                {
                    if (this.regionBlackList.Contains(regionName))
                    {
                        return;
                    }
                }

                foreach (var viewToDelete in this.regionManager.Regions[regionName].Views.ToList())
                {
                    this.RemoveView(regionName, viewToDelete);

                    // Children are cleared after the view has left the region; a listed control
                    // was not removed, and its children are not cleared either.
                    if (viewToDelete is Control control && !this.controlBlackList.Contains(control))
                    {
                        this.controlResetter.ClearViewChildren(control);
                    }
                }
            }
        }

        private void RemoveView(string regionName, object viewToDelete)
        {
            if (viewToDelete is Control control && this.controlBlackList.Contains(control))
            {
                return;
            }

            var disposableViewModel = this.ForceRemoveView(regionName, viewToDelete);

            disposableViewModel?.Dispose();
        }

        /// <summary>
        /// The cast means a view of any type other than FrameworkElement throws
        /// InvalidCastException. The disposable is looked up while the element still has its
        /// DataContext, then the context is cleared before the view leaves the region, and
        /// disposing is left to the caller.
        /// </summary>
        private IDisposable ForceRemoveView(string regionName, object viewToDelete)
        {
            var element = (FrameworkElement)viewToDelete;

            var disposableViewModel = this.controlResetter.GetDisposableViewModel(element);

            if (element.DataContext != null)
            {
                element.DataContext = null;
            }

            this.regionManager.Regions[regionName].Remove(viewToDelete);

            return disposableViewModel;
        }

    }
}
