/*
 * Lets the user place devices into building structure items from a device library, using "ghost"
 * placeholders to show where a new device could go. The add and remove ghost commands act on the
 * current selection, or on the current level when nothing is selected. The create command runs
 * CreateProduct against every creation target the zoom view model returns for the drag info. After
 * that it rebuilds the ghosts and reports the outcome, either on the tile itself or through the
 * notifier. Reflection reads "Model" and "Name" properties from the drag info because they are not
 * part of the IDragDropInfo contract.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    public abstract class DeviceLibraryBaseViewModel : NotifyBindableBase
    {
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IActionMessage messageProvider;

        /// <summary>
        /// Captured once in the constructor; every command enumerates it again, so each run sees
        /// whatever the provider's collection holds at that moment.
        /// </summary>
        private readonly IEnumerable<IViewModel> selectedTiles;

        protected DeviceLibraryBaseViewModel(ISelectedTreeItemViewModelCollectionProvider selectedItemProvider, IBuildingZoomViewModel buildingZoomViewModel, IAsyncResultNotifier asyncResultNotifier, IActionMessage messageProvider)
        {
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.asyncResultNotifier = asyncResultNotifier;
            this.messageProvider = messageProvider;

            this.selectedTiles = selectedItemProvider.SelectedItems;

            AddGhostCommand = new RelayCommand(AddGhostsOnSelectedItems);
            // The async lambda starts the create-and-refresh sequence without the command waiting
            // for it; CanExecute only checks that the parameter is an IDragDropInfo.
            CreateDeviceWithEnterOrDoubleClickCommand = new RelayCommand(async (dragDropInfo) => await CreateDeviceWithGhostHandling(dragDropInfo), CanCreateDeviceWithGhostHandling);
            RemoveGhostCommand = new RelayCommand(RemoveGhostsOnSelectedItems);
        }

        public RelayCommand AddGhostCommand { get; }

        public RelayCommand RemoveGhostCommand { get; }

        public RelayCommand CreateDeviceWithEnterOrDoubleClickCommand { get; }


        private static object GetModelFromDragInfo(IDragDropInfo dragDropInfo)
        {
            // Finds a public property named exactly "Model" on the runtime type; when there is
            // none, SingleOrDefault gives null and the null-conditional yields null instead of
            // reading a value.
            return dragDropInfo.GetType().GetProperties().SingleOrDefault(pi => pi.Name == "Model")?.GetValue(dragDropInfo, null);
        }

        /// <summary>
        /// Picks a display name in this order: the model's EntityName if it is an INamedEntity,
        /// then the value of a "Name" property, then the drag info's DragDropMessage.
        /// </summary>
        private static string GetNameFromDragInfo(IDragDropInfo dragDropInfo)
        {
            var model = GetModelFromDragInfo(dragDropInfo);

            if (model is INamedEntity namedModel)
            {
                return namedModel.EntityName;
            }

            var modelName = model.GetType().GetProperties().SingleOrDefault(pi => pi.Name == "Name")?.GetValue(model, null);

            return modelName != null ? modelName.ToString() : dragDropInfo.DragDropMessage;
        }


        /// <summary>
        /// Any selection sends only its IStructureItem entries to AddGhostIfPossible and ignores
        /// the rest; an empty selection falls back to the level currently shown.
        /// </summary>
        private void AddGhostsOnSelectedItems(object param)
        {
            if (selectedTiles.Any())
            {
                selectedTiles.OfType<IStructureItem>().ForEach(item => AddGhostIfPossible(item, param));
            }
            else
            {
                AddGhostIfPossible(buildingZoomViewModel.CurrentLevelViewModel, param);
            }
        }

        /// <summary>
        /// Items without a CreateCommand and WelcomeLayer locations are left untouched. Otherwise
        /// the ghost follows CanExecute for this drag info: added at the last position when true,
        /// removed when false, so calling again with new drag info brings it in line.
        /// </summary>
        private void AddGhostIfPossible(IStructureItem item, object param)
        {
            if (item.CreateCommand == null)
            {
                return;
            }
            if (item is ILocationViewModel && ((ILocationViewModel)item).SubType == TypedElementSubTypeEnum.WelcomeLayer)
            {
                return;
            }
            if (item.CreateCommand.CanExecute(param))
            {
                item.Children.AddGhostAtLastPosition();
            }
            else
            {
                item.Children.RemoveGhost();
            }
        }




        /// <summary>
        /// Clears both places AddGhostsOnSelectedItems may have used: each selected structure item
        /// and, always, the current level.
        /// </summary>
        private void RemoveGhostsOnSelectedItems(object param)
        {
            foreach (var item in selectedTiles.OfType<IStructureItem>())
            {
                item.Children?.RemoveGhost(); // foldable tiles, folded locations
            }
            buildingZoomViewModel.CurrentLevelViewModel.Children.RemoveGhost(); // backpage or locations in stock list
        }

        /// <summary>
        /// Any parameter that is not drag info does nothing. Ghosts are removed and added again
        /// only after creation finishes, so they are checked against the new children and the new
        /// CanExecute state.
        /// </summary>
        private async Task CreateDeviceWithGhostHandling(object param)
        {
            var info = param as IDragDropInfo;
            if (info == null)
            {
                return;
            }
            // The ghost updates below resume on the captured UI context.
            await CreateProduct(info);

            RemoveGhostsOnSelectedItems(info);
            AddGhostsOnSelectedItems(info);
        }

        private bool CanCreateDeviceWithGhostHandling(object param)
        {
            if (param is IDragDropInfo)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Targets are awaited one after another. A discovered alarm component passes its
        /// RawHardwareId as "HardwareId", and a device function passes the PhysicalDeviceId of its
        /// transfer object; otherwise that id is null. Only targets that returned a non-null result
        /// are counted, and no message is shown when none did.
        /// </summary>
        private async Task CreateProduct(IDragDropInfo dragDropInfo)
        {
            var draggedModel = GetModelFromDragInfo(dragDropInfo);

            var targetsWithNewCreatedProducts = new List<IBuildingTileViewItemContainer>();

            foreach (var selectedTarget in buildingZoomViewModel.GetCreationTargets(dragDropInfo))
            {
                var additionalProperties = new Dictionary<string, string>();
                // Create device with device model from alarm component (outcome of discovery)
                if (dragDropInfo is IDiscoveredAlarmComponentViewModel alarmComponent)
                {
                    additionalProperties.Add("HardwareId", alarmComponent.RawHardwareId);
                }

                var dragSource = dragDropInfo as IDeviceFunctionViewModel;

                var deviceFunctionSerialized = ((IDragSource)dragSource)?.CreateTransferObject() as IDeviceFunctionTransferObject;
                var physicalPassedDeviceId = deviceFunctionSerialized?.PhysicalDeviceId;

                var createProductResult = await selectedTarget.CreateProduct(draggedModel, additionalProperties, physicalPassedDeviceId);

                if (!createProductResult.IsNulll())
                {
                    targetsWithNewCreatedProducts.Add(selectedTarget);
                }

            }
            if (targetsWithNewCreatedProducts.IsEmpty())
            {
                return;
            }

            SetActionMessage(dragDropInfo, targetsWithNewCreatedProducts);
        }

        /// <summary>
        /// A DragDropMessage that is blank or whitespace counts as absent, so the name from
        /// GetNameFromDragInfo is used. One target in view gets the message on its tile, plus OK if
        /// it is tiny, or CENTER_ON_TILE if some ghosts are off screen. With three normal targets
        /// and all ghosts in view, nothing is reported. If a ghost is off screen, a warning with
        /// count 3 is raised.
        /// </summary>
        private void SetActionMessage(IDragDropInfo dragDropInfo, IEnumerable<IBuildingTileViewItemContainer> targetsWithNewCreatedProducts)
        {
            var targetCollection = targetsWithNewCreatedProducts.ToList();
            var singleTarget = targetCollection.Count == 1 ? targetCollection.Single() : null;
            var customizedTarget = string.IsNullOrWhiteSpace(dragDropInfo.DragDropMessage) ? null : dragDropInfo.DragDropMessage;
            if (singleTarget != null && targetCollection.Single().IsInView)
            {
                singleTarget.SetActionMessage(customizedTarget ?? GetNameFromDragInfo(dragDropInfo), singleTarget);
                if (targetCollection.Single().IsTinyTile)
                {
                    singleTarget.OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.OK));
                }
                else if (!buildingZoomViewModel.AllGhostsAreInView)
                {
                    singleTarget.OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.CENTER_ON_TILE));
                }
            }
            else
            {
                if (targetCollection.IsEmpty())
                {
                    asyncResultNotifier.Notify(Resources.Resources.CannotAddToSelection, InfoMessageEventLevel.Error);
                }
                else if (!buildingZoomViewModel.AllGhostsAreInView || targetCollection.Any(r => r.IsTinyTile))
                {
                    messageProvider.SetMessage(customizedTarget ?? GetNameFromDragInfo(dragDropInfo), targetCollection.Count);
                    asyncResultNotifier.Notify(messageProvider.Message, InfoMessageEventLevel.Warning);
                }
            }
        }

    }
}
