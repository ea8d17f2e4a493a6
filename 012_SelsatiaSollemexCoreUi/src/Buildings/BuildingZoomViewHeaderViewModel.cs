/*
 * Drives the header above the building zoom view. Whenever the zoom view model's current level
 * changes, it works out whether a header is shown and, if so, its text, its icon and the parent
 * location to return to. The icon comes from the device icon receiver for device levels, or from
 * the visualization icon resolver for element hosts. NavigateToParentCommand then zooms back to
 * the stored parent location.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using IPackageData=Selsatia.Sollemex.Core.Contracts.Package.IPackageData;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    internal class BuildingZoomViewHeaderViewModel : NotifyBindableBase, IBuildingZoomViewHeaderViewModel
    {
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly IVisualizationIconResolver visualizationIconResolver;
        private readonly IDeviceIconReceiver deviceIconReceiver;

        public BuildingZoomViewHeaderViewModel(IBuildingZoomViewModel buildingZoomViewModel,
            IVisualizationIconResolver visualizationIconResolver,
            IDeviceIconReceiver deviceIconReceiver)
        {
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.visualizationIconResolver = visualizationIconResolver;
            this.deviceIconReceiver = deviceIconReceiver;

            // Calls OnCurrentLevelChanged whenever CurrentLevelViewModel changes on the zoom view
            // model, which makes SetProperties the only place where the header state is updated.
            PropertyObserverFactory.CreateStatic(buildingZoomViewModel, "CurrentLevelViewModel",
                    _ => OnCurrentLevelChanged(), true)
                .Register(this);

            this.NavigateToParentCommand = new RelayCommand(this.NavigateToParent, false);
        }

        public ICommand NavigateToParentCommand { get; }

        public string Header
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public bool ShowHeader
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public string IconResource
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        private IIdObject LocationId { get; set; }

        private void OnCurrentLevelChanged()
        {
            this.SetProperties();
        }

        private void SetProperties()
        {
            // At the root the header is hidden, and Header, LocationId and IconResource keep
            // whatever values the previous level set.
            this.ShowHeader = !this.buildingZoomViewModel.IsRoot();

            if (this.ShowHeader)
            {
                this.Header = this.buildingZoomViewModel.CurrentLevelViewModelName;

                // Captured here for NavigateToParent, which zooms to this stored value rather than
                // asking the zoom view model again.
                this.LocationId = this.buildingZoomViewModel.GetParentLocationIdOfCurrentLevel();

                this.IconResource = this.GetIconResource();
            }
        }

        private string GetIconResource()
        {
            // The patterns are tried in order, so a level that is both a device and an element
            // host gets the device icon. Any other level, including null, gets no icon.
            switch (this.buildingZoomViewModel.CurrentLevel)
            {
                case IPhysicalDeviceModel deviceModel:
                    return this.deviceIconReceiver.GetDeviceIconResource(((IPackageData)deviceModel).Type);
                case IVisualizationElementHostModel elementHostModel:
                    // With no resolver injected, the null-conditional yields null instead of
                    // throwing.
                    return this.visualizationIconResolver?.GetIconResourceKey(elementHostModel.IconId);

                default:
                    return null;
            }
        }

        private void NavigateToParent(object obj)
        {
            this.buildingZoomViewModel.ZoomInWithOutSelectedItem(this.LocationId, false);
        }
    }
}
