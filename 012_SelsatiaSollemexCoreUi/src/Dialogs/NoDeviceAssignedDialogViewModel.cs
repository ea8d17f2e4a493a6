/*
 * A view model for a dialog shown when no device is assigned, with two ways out: step back in the
 * navigation history, or jump to the buildings-and-devices view of the current project. The title
 * and message come from the dialog metadata and fall back to resource texts when empty. Both
 * commands finish by cancelling the dialog, so it closes whether or not any navigation happened.
 * The nested subclass keeps the same flow but appends navigation requests that lead further, to a
 * given located item. It relies on the virtual CreateNavigationRequest being called from
 * GoToBuildingsAndDevices.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Dialogs;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    public class NoDeviceAssignedDialogViewModel : DialogViewModelBase<string>, INoDeviceAssignedDialogViewModel
    {
        private readonly INavigationHistory navigationHistory;

        private readonly NoDeviceAssignedDialogMetaData dialogMetaData;

        private readonly INavigationRequestCreator navigationRequestCreator;

        private readonly ICurrentProjectProvider projectProvider;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        /// <summary>
        /// Stores the id of the item to reach. It is null unless a caller passes one, and only the
        /// nested subclass reads it.
        /// </summary>
        private readonly IIdObject locatedItemTargetNavigationId;

        public NoDeviceAssignedDialogViewModel(
            INavigationRequestPerformer navigationRequestPerformer,
            INavigationHistory navigationHistory,
            NoDeviceAssignedDialogMetaData dialogMetaData,
            INavigationRequestCreator navigationRequestCreator,
            ICurrentProjectProvider projectProvider,
            IIdObject locatedItemId = null)
        {
            this.locatedItemTargetNavigationId = locatedItemId;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.navigationHistory = navigationHistory;
            this.dialogMetaData = dialogMetaData;
            this.navigationRequestCreator = navigationRequestCreator;
            this.projectProvider = projectProvider;

            this.GoToBuildingsAndDevicesCommand = new RelayCommand(_ => this.GoToBuildingsAndDevices());
            this.GoBackCommand = new RelayCommand(_ => this.PerformGoBack());

            this.ViewName = nameof(NoDeviceAssignedDialog);
            // The title goes through string.IsNullOrEmpty. A null or "" DialogTile gives the
            // resource default, while any other text is used as is, including whitespace such as "
            // ". MessageText below follows the same rule.
            this.DialogTitleText = string.IsNullOrEmpty(this.dialogMetaData.DialogTile)
                                       ? Resources.NoDevicesAssignedDialogDefaultTitle
                                       : this.dialogMetaData.DialogTile;

            this.MessageText = string.IsNullOrEmpty(this.dialogMetaData.MessageText)
                                   ? Resources.NoDevicesAssignedDialogDefaultMessage
                                   : this.dialogMetaData.MessageText;

            // The flag is read once here, so later changes to the metadata object do not reach
            // this property.
            this.ShowBuildingViewButton = this.dialogMetaData.ShowBuildingViewButton;
        }

        #region Properties

        public string DialogTitleText { get; set; }

        public ICommand GoBackCommand { get; private set; }

        public ICommand GoToBuildingsAndDevicesCommand { get; private set; }

        public string MessageText { get; set; }

        public bool ShowBuildingViewButton { get; set; }

        #endregion

        /// <summary>
        /// Builds the requests in order. The first opens the current project in MiddleRegion. The
        /// second opens KnxContainer in the same region, with a context tag and a breadcrumb name
        /// as query parameters. The method is virtual so the subclass can append steps after these
        /// two.
        /// </summary>
        protected virtual IEnumerable<INavigationRequest> CreateNavigationRequest()
        {
            var navigationRequests = new List<INavigationRequest>();

            // The id of the currently open project is the third argument of the first request
            // only. The KnxContainer request gets no id, just query parameters.
            var projectId = this.projectProvider.GetCurrentProjectId();
            navigationRequests.Add(
                this.navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", projectId));

            // now create the navigation requests that leads to the buildings
            var childPathDictionary = new Dictionary<string, string>
            {
                { "context", NavigationContextTags.GeneralBuildingsAndDevices },
                { "breadcrumbname", Resources.KnxDevicesTileName }
            };

            navigationRequests.Add(
                this.navigationRequestCreator.CreateNavigationRequest(
                    "KnxContainer",
                    "MiddleRegion",
                    queryParameter: childPathDictionary));
            return navigationRequests;
        }

        /// <summary>
        /// The order of steps is: clear history, perform the navigation, then close the dialog
        /// through Cancel rather than setting a string result.
        /// </summary>
        private void GoToBuildingsAndDevices()
        {
            // they always want to have a generic empty backward history after navigation to buildings
            this.navigationHistory.ResetHistory();

            // navigate
            this.navigationRequestPerformer.PerformNavigation(this.CreateNavigationRequest());

            this.Cancel();
        }

        /// <summary>
        /// Navigates back only when the history allows it and the metadata does not set
        /// NoBackNavigation. The dialog is cancelled in every case, so with an empty history the
        /// button simply closes it.
        /// </summary>
        private void PerformGoBack()
        {
            if (this.navigationHistory.CanGoBack && !this.dialogMetaData.NoBackNavigation)
            {
                this.navigationHistory.GoBackAndClearForwardStepList();
            }

            this.Cancel();
        }

        /// <summary>
        /// A variant whose constructor requires locatedItemId instead of defaulting it to null. Its
        /// navigation first runs the base requests and then the steps that the building structure
        /// extractor yields for that item.
        /// </summary>
        public class NoDeviceAssignedDialogViewModelWithNavigateDirectlyToDevice : NoDeviceAssignedDialogViewModel,
                                                                                   INoDeviceAssignedDialogViewModelWithNavigateDirectlyToDevice
        {
            private readonly IBuildingStructureExtractor buildingStructureExtractor;

            public NoDeviceAssignedDialogViewModelWithNavigateDirectlyToDevice(
                INavigationRequestPerformer navigationRequestPerformer,
                INavigationHistory navigationHistory,
                NoDeviceAssignedDialogMetaData dialogMetaData,
                INavigationRequestCreator navigationRequestCreator,
                ICurrentProjectProvider projectProvider,
                IBuildingStructureExtractor buildingStructureExtractor,
                IIdObject locatedItemId)
                : base(navigationRequestPerformer, navigationHistory, dialogMetaData, navigationRequestCreator, projectProvider, locatedItemId)
            {
                this.buildingStructureExtractor = buildingStructureExtractor;
            }

            /// <summary>
            /// Base requests come first, so the project and buildings views open before the item
            /// steps. The extractor is called here, but Concat only enumerates its sequence when
            /// the caller walks the result.
            /// </summary>
            protected override IEnumerable<INavigationRequest> CreateNavigationRequest()
            {
                var navigationRequest = base.CreateNavigationRequest();

                var gdsNavigationRequests =
                    this.buildingStructureExtractor.GetNavigationRequestsToTarget(this.locatedItemTargetNavigationId);
                return navigationRequest.Concat(gdsNavigationRequests);
            }
        }
    }
}
