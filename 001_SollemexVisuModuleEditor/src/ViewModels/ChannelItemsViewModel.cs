/*
 * Wraps each channel template from the library in a view model and creates channels from a chosen
 * template on the currently selected building items, or on the zoomed level itself when nothing is
 * selected. The selection is the provider's shared collection, so every command and check reads
 * its current state. Ghost placeholders preview where a channel would go, on selected non-leaf
 * rooms or on the zoom view, and are rebuilt after each creation. The result is reported either on
 * the single selected room or as one info message published through the event aggregator. Whether
 * the zoom view's create command can run is mirrored into CanCreateChannelOnTarget through that
 * command's CanExecuteChanged event.
 */
namespace Sollemex.VisuModule.Editor.ViewModels
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.DragDropTransferObjects;
    using Selsatia.Sollemex.Core.Ui.Interfaces;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
    using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.VisuModule.Editor.Models;
    using Sollemex.VisuModule.Editor.Utility;
    using Prism.Events;
    using Microsoft.Practices.Prism.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using IViewModel = Selsatia.Sollemex.Core.Contracts.IViewModel;
    using ISelectedTreeItemViewModelCollectionProvider = Selsatia.Sollemex.Core.Contracts.ISelectedTreeItemViewModelCollectionProvider;
    using IChannelViewTemplateModel = Selsatia.Sollemex.Core.Contracts.Channel.IChannelViewTemplateModel;

    public class ChannelItemsViewModel : NotificationObject, IChannelItemsViewModel
    {
        /// <summary>
        /// Filled once in the constructor and returned as is by Channels, so templates added to the
        /// library later do not appear here.
        /// </summary>
        private readonly List<ChannelViewTemplateViewModel> channelViewModels;
        private readonly System.Collections.ObjectModel.ObservableCollection<IViewModel> selectedBuildingTypes;
        private readonly IEventAggregator eventAggregator;
        private IBuildingZoomViewModel buildingZoomViewModel;
        private IActionMessage messageProvider;
        private bool canCreateChannelOnTarget;

        public ChannelItemsViewModel(
            ChannelLibrary channelLibrary,
            ISelectedTreeItemViewModelCollectionProvider selectedItemProvider,
            IBuildingZoomViewModel buildingZoomViewModel,
            IActionMessage actionMessage, 
            IEventAggregator eventAggregator)
        {
            // The provider's collection instance is kept rather than a copy, so selection changes
            // made elsewhere are seen by every later call.
            this.selectedBuildingTypes = selectedItemProvider.SelectedItems;
            this.channelViewModels = channelLibrary.Channels.Select(
                channel =>
                    {
                       return new ChannelViewTemplateViewModel(channel);
                    }).ToList();

            this.buildingZoomViewModel = buildingZoomViewModel;
            this.messageProvider = actionMessage;
            this.eventAggregator = eventAggregator;
            // Without a create command on the zoom view no handler is attached, and
            // CanCreateChannelOnTarget keeps its default of false.
            if (this.buildingZoomViewModel.CreateChannelCommand != null)
            {
                this.buildingZoomViewModel.CreateChannelCommand.CanExecuteChanged += this.CanCreateChannelChangedOnTarget;
            }
        }

        public IEnumerable<IChannelViewTemplateViewModel> Channels
        {
            get { return this.channelViewModels; }
        }

        /// <summary>
        /// Each read builds a new command; its parameter is ignored.
        /// </summary>
        public RelayCommand RemoveGhostCommand
        {
            get
            {
                Action<object> removeGhost = param =>
                {
                    this.RemoveGhostsOnSelectedItems();
                };

                return new RelayCommand(removeGhost);
            }
        }

        public RelayCommand AddGhostCommand
        {
            get
            {
                Action<object> addGhost = param =>
                {
                    this.AddGhostsOnSelectedItems();
                };

                return new RelayCommand(addGhost);
            }
        }

        /// <summary>
        /// Change notification is raised only when the value really changes;
        /// CanCreateChannelChangedOnTarget is the code here that sets it.
        /// </summary>
        public bool CanCreateChannelOnTarget
        {
            get
            {
                return this.canCreateChannelOnTarget;
            }

            set
            {
                if (this.canCreateChannelOnTarget != value)
                {
                    this.canCreateChannelOnTarget = value;
                    this.RaisePropertyChanged(() => this.CanCreateChannelOnTarget);
                }
            }
        }

        /// <summary>
        /// Hands out the zoom view's own command, so executing it acts on the level currently shown
        /// there; it may be null.
        /// </summary>
        public ICommand CreateChannel
        {
            get { return this.buildingZoomViewModel.CreateChannelCommand; }
        }

        /// <summary>
        /// The parameter is cast to IDragDropInfo, so a parameter of another non-null type throws.
        /// The can-execute check ignores the parameter and depends only on the selection or the
        /// current level.
        /// </summary>
        public ICommand CreateChannelWithEnterOrDoubleClickCommand
        {
            get
            {
                return new RelayCommand(
                    param =>
                    {
                        this.CreateChannelWithGhostHandling((IDragDropInfo)param);
                    },
                    param =>
                    {
                        return this.CanCreateChannel();
                    });
            }
        }

        /// <summary>
        /// Ghosts are cleared on every selected location that has a children collection and then on
        /// the zoom view, so a ghost placed by either branch of AddGhostsOnSelectedItems is
        /// removed.
        /// </summary>
        private void RemoveGhostsOnSelectedItems()
        {
            foreach (var selectedItem in this.selectedBuildingTypes.OfType<ILocationViewModel>())
            {
                if (selectedItem.PreviewableChildren != null)
                {
                    selectedItem.PreviewableChildren.RemoveGhost();
                }
            }

            this.buildingZoomViewModel.PreviewableChildren.RemoveGhost();
        }

        /// <summary>
        /// When any location is selected, only selected locations are handled and the zoom view is
        /// left alone. Otherwise the zoom view gets a ghost if CanCreateChannel passes. Example: a
        /// selected non-leaf room gets a ghost at its last position, while a selected non-leaf
        /// location that is not a room has its ghost removed. If the selection holds only
        /// non-location items, the else branch runs, and CanCreateChannel returns false because it
        /// finds no room.
        /// </summary>
        private void AddGhostsOnSelectedItems()
        {
            if (this.selectedBuildingTypes.OfType<ILocationViewModel>().Any())
            {
                // Keeps only locations whose IsLeafNode is false; leaf locations get neither a
                // ghost nor a removal here.
                var leafNodes = this.selectedBuildingTypes.OfType<ILocationViewModel>().Where(element => element.IsLeafNode == false);

                foreach (var element in leafNodes.ToList())
                {
                    if (element is IRoomViewModel)
                    {
                        element.PreviewableChildren.AddGhostAtLastPosition();
                    }
                    else
                    {
                        element.PreviewableChildren.RemoveGhost();
                    }
                }
            }
            else
            {
                if (this.CanCreateChannel())
                {
                    this.buildingZoomViewModel.PreviewableChildren.AddGhostAtLastPosition();
                }
            }
        }

        /// <summary>
        /// Returns null when the drag info is not a channel template view model. Of its callers,
        /// only the no-selection branch of CreateChannelNew checks for null.
        /// </summary>
        private IChannelViewTemplateModel GetModelFromDragInfo(IDragDropInfo dragDropInfo)
        {
            var channelItemViewModel = dragDropInfo as IChannelViewTemplateViewModel;
            return channelItemViewModel != null ? channelItemViewModel.Model : null;
        }

        /// <summary>
        /// Shows the template name on the room, then notifies it: a tiny tile gets a CreateChannel
        /// notification and any other tile gets AddDevice.
        /// </summary>
        private void SetRoomMessage(IRoomViewModel roomView, IDragDropInfo channelItemViewModel)
        {
            roomView.SetActionMessage(this.GetModelFromDragInfo(channelItemViewModel).Name, roomView);

            if (((IStructureItem)roomView).IsTinyTile)
            {
                ((INotifyActionPerformed)roomView).OnNotification(
                    new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.CreateChannel));
            }
            else
            {
                ((INotifyActionPerformed)roomView).OnNotification(
                    new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.AddDevice));
            }
        }

        /// <summary>
        /// Message is read only after SetMessage has run, so the published Info event carries the
        /// text built from this name and count.
        /// </summary>
        private void SetTopMessage(string entityName, int count)
        {
            this.messageProvider.SetMessage(entityName, count);
            var ev = this.eventAggregator.GetEvent<SetInfoMessageEvent>();
            ev.Publish(new SetInfoMessageEventArgs(this.messageProvider.Message, InfoMessageEventLevel.Info));
        }

        /// <summary>
        /// The using block disposes the cursor object when creation ends, including when a command
        /// throws.
        /// </summary>
        private void CreateChannelNew(IDragDropInfo channelItemViewModel)
        {
            using (MouseCursor.Create(null))
            {
                var channel = this.GetModelFromDragInfo(channelItemViewModel);

                // Any selection, even one with no rooms, takes this branch. Non-room items are
                // skipped, so they create nothing and produce no message.
                if (this.selectedBuildingTypes.Any())
                {
                    var roomViews =
                        this.selectedBuildingTypes.OfType<ILocationViewModel>().Where(b => b is IRoomViewModel).ToList();

                    // Counts the whole selection, not just the rooms, and that total decides how
                    // the result is reported. Example: one selected room gives a room message and
                    // no top message. A room plus one non-room item gives a total of 2 and a count
                    // of 1, so one top message with count 1 and no room message.
                    var selectedBuildingTypeCount = this.selectedBuildingTypes.Count;
                    var count = 0;

                    foreach (var locationViewModel in roomViews)
                    {
                        var roomview = locationViewModel as IRoomViewModel;
                        // The cast cannot give null because roomViews was filtered to
                        // IRoomViewModel.
                        roomview.CreateChannelCommand.Execute(channel);

                        if (selectedBuildingTypeCount == 1)
                        {
                            this.SetRoomMessage(roomview, channelItemViewModel);
                        }

                        count++;
                    }

                    if ((selectedBuildingTypeCount > 1) && (count > 0))
                    {
                        this.SetTopMessage(channel.Name, count);
                    }
                }
                else if(channel != null)
                {
                    // If there is no selection, run on self
                    this.CreateChannel.Execute(channel);
                    // With no selection, a single creation on the current level is reported as a
                    // top message with count 1.
                    this.SetTopMessage(channel.Name, 1);
                }
            }
        }

        /// <summary>
        /// Removing first clears ghosts on the zoom view and on every selected location, and the
        /// add pass then places them again to match the selection after the channel was created.
        /// </summary>
        private void CreateChannelWithGhostHandling(IDragDropInfo channelItemViewModel)
        {
            this.CreateChannelNew(channelItemViewModel);
            this.RemoveGhostsOnSelectedItems();
            this.AddGhostsOnSelectedItems();
        }

        /// <summary>
        /// With a selection, true only if at least one selected location is a room. With an empty
        /// selection, the answer depends on whether the current level's subtype can contain
        /// devices, which requires CurrentLevel to be set.
        /// </summary>
        private bool CanCreateChannel()
        {
            if (this.selectedBuildingTypes.Count != 0)
            {
                return this.selectedBuildingTypes.OfType<ILocationViewModel>().Any(s => s is IRoomViewModel);
            }
            else
            {
                var subType = this.buildingZoomViewModel.CurrentLevel.SubType;
                return (subType.CanContainDevices());
            }
        }

        private void CanCreateChannelChangedOnTarget(object sender, EventArgs e)
        {
            // Queries the zoom command with a null parameter, so its answer cannot depend on which
            // template is chosen.
            this.CanCreateChannelOnTarget = this.buildingZoomViewModel.CreateChannelCommand.CanExecute(null);
        }
    }
}
