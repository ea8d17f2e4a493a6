/*
 * Presents one channel view model object as a tile in the editor, with drag and drop, a side bar
 * for details, rename and confirmed delete. The constructor builds the commands and a property
 * observer, so that a change to the model's ChannelName is raised as a change of Name. Rename does
 * not edit the model: it publishes a selection-changed event with the model's id. Delete first
 * raises a confirmation request and calls the channel view service only if the answer is yes. Most
 * of the tile members return fixed values.
 */
namespace Sollemex.VisuModule.Editor.ViewModels
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.DragDropTransferObjects;
    using Selsatia.Sollemex.Core.Ui.Interfaces;
    using Selsatia.Sollemex.Interactivity.DialogHelper;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
    using Resources = Selsatia.Sollemex.Resources.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.VisuModule.Editor.Models;
    using Sollemex.VisuModule.Editor.Properties;
    using Microsoft.Practices.Prism.Events;
    using Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.ViewModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using SerializedServiceObject = Selsatia.Sollemex.Core.Contracts.DragDrop.SerializedServiceObject;

    public class ChannelViewViewModel : NotificationObject, IChannelViewViewModel
    {
        private readonly IActionMessage messageProvider;
        private readonly IChannelView model;
        /// <summary>
        /// Holds the observer built in the constructor under the key "propertyObserverName";
        /// nothing in this class reads it back, so the dictionary is where the observer is kept.
        /// </summary>
        private readonly IDictionary<string, PropertyObserver<ChannelView>> propertyObservers;
        private readonly INavigationRequestPerformer navigationRequestCreator;
        private readonly IChannelViewService channelViewService;
        /// <summary>
        /// Starts at "1" and is read and written only through the delegates given to SmartIndex, so
        /// the index value is stored in this view model.
        /// </summary>
        private string index = "1";
        private bool isSelected;
        private SmartIndex smartIndex;

        public ChannelViewViewModel(
            IChannelView model, 
            IActionMessage messageProvider,
            IPropertyObserverFactory propertyObserverFactory,
            IEventAggregator eventAggregator,
            INavigationRequestPerformer navigationRequestCreator,
            InteractionRequest<Confirmation> interactionRequest, 
            IChannelViewService channelViewService)
        {
            // Must exist before the observer is added to it further down in the constructor.
            this.propertyObservers = new Dictionary<string, PropertyObserver<ChannelView>>();
            this.navigationRequestCreator = navigationRequestCreator;
            this.channelViewService = channelViewService;

            this.model = model;
            this.messageProvider = messageProvider;

            // Tiles start as drag sources; the public setter can turn this off later.
            this.IsDragSource = true;

            // CanDeleteChannel always returns true, so this command is always enabled.
            this.DeleteCommand = new RelayCommand(param => this.DeleteChannel(), param => this.CanDeleteChannel(), false);
            // The command parameter is taken as the region name; a parameter that is not a string
            // becomes null through the as cast.
            this.ShowDetailsCommand = new RelayCommand(regionName => this.ShowDetails(regionName as string), regionName => true, false);

            // The cast requires the model to be a ChannelView and throws InvalidCastException
            // otherwise. Name only reads ChannelName, so the observer forwards changes of
            // ChannelName as a change of Name.
            var propertyObserver =
                 propertyObserverFactory.Create(
                     (ChannelView)model,
                     () => this.Model.ChannelName,
                     ignore => this.RaisePropertyChanged(() => this.Name));

            this.propertyObservers.Add("propertyObserverName", propertyObserver);

            // Id is read when the command runs, not here; the event carries a new IdObject built
            // from the id's UriString.
            this.RenameCommand = new RelayCommand(
                ignore => eventAggregator.GetEvent<Selsatia.Sollemex.Universal.Infrastructure.SelectionChangedEvent>().Publish(new SelectionChangedEventArgs(new Selsatia.Sollemex.Universal.Model.IdObject(this.Id.UriString))),
                false);
            // DeleteChannel raises this request and reads the user's answer from its callback.
            this.DeleteBuildingPartConfirmationRequest = interactionRequest;
        }

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        /// <summary>
        /// Reads the provider on every get, so no value is cached here.
        /// </summary>
        public string ActionMessage
        {
            get
            {
                return this.messageProvider.Message;
            }
        }

        public string BigTileContextMenu
        {
            get
            {
                return "ChannelMenu";
            }
        }

        public string BigTileMenu
        {
            get
            {
                return "ChannelMenu";
            }
        }

        /// <summary>
        /// Each get creates a new command. Its execute action does nothing, and CanChangeTileSize
        /// returns false, so the command stays disabled.
        /// </summary>
        public ICommand ChangeSizeCommand
        {
            get
            {
                return new RelayCommand(
                    param => { }, 
                    param => this.CanChangeTileSize(), false);
            }
        }

        /// <summary>
        /// A channel tile has no child items.
        /// </summary>
        public IGhostPreviewCollection Children
        {
            get
            {
                return null;
            }
        }

        public bool ClearMultiSelectionOnDrag { get; set; }

        public string ContainerControlName { get; set; }

        public string DoubleSizeString
        {
            get
            {
                return Resources.DoubleSizeString;
            }
        }

        /// <summary>
        /// A drag shows the channel name, the same text as Name.
        /// </summary>
        public string DragDropMessage
        {
            get
            {
                return this.Model.ChannelName;   
            }
        }

        /// <summary>
        /// Casts the model to ChannelView on every read, with the same requirement as the
        /// constructor.
        /// </summary>
        public IIdObject Id
        {
            get
            {
                return ((ChannelView)this.model).Id;
            }
        }

        public bool IsDoubleTileSize
        {
            get
            {
                return false;
            }
        }

        public bool IsDragSource { get; set; }

        public ICommand ShowDetailsCommand { get; private set; }

        public bool IsInView { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
                this.RaisePropertyChanged(() => this.IsSelected);
            }
        }

        public bool IsStandardTileSize
        {
            get
            {
                return true;
            }
        }

        public bool IsTinyTile { get; set; }

        public bool IsTripleTileSize
        {
            get
            {
                return false;
            }
        }

        public string DeleteString
        {
            get
            {
                return Properties.Resources._Delete;
            }
        }

        public IChannelView Model
        {
            get
            {
                return this.model;
            }
        }

        /// <summary>
        /// Read-only in practice: the setter throws NotSupportedException, so bindings to Name must
        /// be one-way.
        /// </summary>
        public string Name
        {
            get
            {
                return Model.ChannelName;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public IGhostPreviewCollection PreviewableChildren
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Always 0; the setter throws away any value it gets.
        /// </summary>
        public double ScrollPosition
        {
            get
            {
                return 0d;
            }

            set
            {
            }
        }

        /// <summary>
        /// Created on first access and then reused; ??= style assignment means later reads return
        /// the same instance, whose getter and setter both go to the index field.
        /// </summary>
        public ISmartIndex SmartIndex
        {
            get
            {
                return this.smartIndex ?? (this.smartIndex = new SmartIndex(() => this.index, value => this.index = value));
            }
        }

        public string StandardSizeString
        {
            get
            {
                return Resources.StandardSizeString;
            }
        }

        /// <summary>
        /// Looks the brush up through the main window on every get. TryFindResource returns null
        /// when the key is not found, and the as cast gives null when the resource is not a
        /// DrawingBrush.
        /// </summary>
        public DrawingBrush UiType
        {
            get
            {
                return Application.Current.MainWindow.TryFindResource("SelsatiaIconTodo") as DrawingBrush;
            }
        }

        public int TileSize
        {
            get
            {
                return 1;
            }
        }

        public string TinyTileContextMenu
        {
            get
            {
                return "ChannelMenu";
            }
        }

        public string ToolTipString
        {
            get
            {
                return "TooltipBuildingZoomMenu";
            }
        }

        public string TripleSizeString
        {
            get
            {
                return Resources.TripleSizeString;
            }
        }

        public string Icon
        {
            get
            {
                return null;
            }
        }

        public string BigIcon
        {
            get
            {
                return null;
            }
        }

        public int ColorCode
        {
            get
            {
                return 0;
            }
        }

        public ICommand CreateCommand
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Follows CanDeleteChannel, so it is always true.
        /// </summary>
        public bool IsDeletable
        {
            get
            {
                return this.CanDeleteChannel();
            }
        }

        public bool IsHighlighted { get; set; }

        public bool ShowTileMarker
        {
            get
            {
                return false;
            }
        }

        public bool ShowTileUnavailableMarker
        {
            get
            {
                return false;
            }
        }

        public string TileMarkerToolTipText
        {
            get
            {
                return null;
            }
        }

        public DrawingBrush WarningIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when the model is not of type T.
        /// </summary>
        public T GetModel<T>() where T : class
        {
            return this.model as T;
        }

        public ICommand DeleteCommand { get; set; }

        public ICommand OpenCommand
        {
            get
            {
                return null;
            }
        }

        public string RenameString
        {
            get
            {
                return Properties.Resources._Rename;
            }
        }

        public ICommand RenameCommand { get; set; }

        public bool ShowPastedLabelCommon
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        public bool ShowPastedLabelError
        {
            get
            {
                return false;
            }
        }

        public bool ShowWarningIcon
        {
            get
            {
                return false;
            }
        }

        public ICommand ResolveWarningCommand
        {
            get
            {
                return null;
            }
        }

        public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest
        {
            get;
            private set;
        }

        public object SelectedSecurityArea
        {
            get
            {
                return null;
            }
        }

        public Visibility ShowSecurity
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Carries the id together with the runtime type name, which is "ChannelViewViewModel" for
        /// this class and the derived name for a subclass.
        /// </summary>
        public ITransferObject CreateTransferObject()
        {
            return new SerializedServiceObject(this.Id, this.GetType().Name);
        }

        /// <summary>
        /// Copies the delegate to a local first, so an unsubscribe between the null check and the
        /// call cannot make the call run on null.
        /// </summary>
        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            var handler = this.Notification;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Reports every weak event as handled and does nothing with it.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Text shown wherever the object is displayed as a string is the channel name.
        /// </summary>
        public override string ToString()
        {
            return this.Model.ChannelName;
        }

        /// <summary>
        /// Opens the "ChannelViewSideBarView" view in the given region for this channel's id.
        /// </summary>
        public void ShowDetails(string channelSideBarRegion)
        {
            this.navigationRequestCreator.PerformNavigation(
                "ChannelViewSideBarView",
                channelSideBarRegion,
                this.Id,
                true);
        }

        /// <summary>
        /// The constraint only demands IDisposable, but the argument must also be an IRepository.
        /// Null, or any other type, fails the as cast and throws ArgumentException. This path
        /// deletes at once, with no confirmation dialog.
        /// </summary>
        public void DeleteChannelView<T>(T repository)
            where T : IDisposable
        {
            var theRepository = repository as IRepository;
            if (theRepository == null)
            {
                throw new ArgumentException("Argument must be type of IRepository");
            }

            this.channelViewService.DeleteChannel(theRepository, this.Model);
        }

        /// <summary>
        /// Starts as false, so any answer other than a confirmation leaves the channel in place.
        /// </summary>
        private void DeleteChannel()
        {
            var confirmationResult = false;

            // The dialog text puts the current channel name, from Name, into the delete message
            // format.
            var notification = new DialogConfirmation
            {
                Title = Properties.Resources.DeletePartsDialogHeader,
                DeclineButtonText = Properties.Resources.DeletePartDeclineText,
                Content = string.Format(Properties.Resources.DeleteDeviceMessage, this.Name),
                ConfirmButtonText = Properties.Resources.DeleteDeviceConfirmationText
            };

            // The check below sees the answer only if the callback runs before Raise returns; if
            // it runs later, confirmationResult is still false and nothing is deleted.
            this.DeleteBuildingPartConfirmationRequest.Raise(notification, cb => confirmationResult = cb.Confirmed);

            if (confirmationResult)
            {
                // Uses the service overload that takes only the model, unlike DeleteChannelView,
                // which also passes a repository.
                this.channelViewService.DeleteChannel(this.Model);
            }
        }

        /// <summary>
        /// Has no condition, so every channel tile can be deleted.
        /// </summary>
        private bool CanDeleteChannel()
        {
            return true;
        }

        /// <summary>
        /// Has no condition, so channel tiles always keep the standard size of 1.
        /// </summary>
        private bool CanChangeTileSize()
        {
            return false;
        }
    }
}
