/*
 * Presents one alarm component as a tile, with its icon, a marker for a missing hardware ID, a
 * smart index, navigation, and drag-and-drop pairing. The constructor resolves its services once
 * from the Autofac context and keeps them in fields. CanDrop and ExecuteDrop both look only at the
 * first component transfer object in the drag. CanDrop offers LinkMove when the component type
 * matches, the tile has no hardware ID and the dragged item has one. ExecuteDrop pairs only on a
 * LinkMove request and then always hands the drop to the base class.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using CommandHandler = Prism.Commands.DelegateCommand<object>;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components;

public class AlarmComponentTileViewModel : GenericRenamableStructureItemBase, IAlarmComponentTileViewModel
{
    private readonly IActionMessage messageProvider;
    private readonly INavigationRequestPerformer navigationRequestPerformer;
    private readonly IBuildingZoomViewLeafNavigator openLeafView;
    private readonly ITransferObjectFactory transferObjectFactory;
    /// <summary>
    /// Null until the SmartIndex getter first runs. After that it caches the wrapper.
    /// </summary>
    private SmartIndex? smartIndex;

    public AlarmComponentTileViewModel(IAlarmComponentModel model, IAlarmComponentService alarmComponentService, IComponentContext componentContext, Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator) : base(model, genericRenameEntityHandlerCreator)
    {
        this.Model = model;
        this.AlarmComponentService = alarmComponentService;
        this.ComponentContext = componentContext;
        // The buffer is resolved once and captured by the command, so executing the command writes
        // this model's Id into it. The command can always execute.
        var selectionBuffer = this.ComponentContext.Resolve<IFocusSelectionBuffer>();
        this.CreateCommand = new CommandHandler((execute) => selectionBuffer.Id = this.Model.Id, (canExecute) => true);

        // The icon key is resolved once from IconId, and BigIcon reuses the same key. A later
        // change to IconId does not change either value.
        this.Icon = this.ComponentContext.Resolve<IVisualizationIconResolver>().GetIconResourceKey(model.IconId);
        this.BigIcon = this.Icon;
        this.messageProvider = this.ComponentContext.Resolve<IActionMessage>();

        this.DeleteBuildingPartConfirmationRequest = new InteractionRequest<Confirmation>();

        this.navigationRequestPerformer = this.ComponentContext.Resolve<INavigationRequestPerformer>();
        this.openLeafView = this.ComponentContext.Resolve<IBuildingZoomViewLeafNavigator>();
        this.transferObjectFactory = this.ComponentContext.Resolve<ITransferObjectFactory>();

        // The setter is private and this is the only assignment shown, so the security section
        // stays collapsed for this tile.
        this.ShowSecurity = Visibility.Collapsed;
    }

    public ICommand CreateCommand { get; }

    public IAlarmComponentModel Model { get; }

    public IIdObject Id => this.Model.Id;

    private IAlarmComponentService AlarmComponentService { get; }

    private IComponentContext ComponentContext { get; }

    public string Icon { get; }

    public string BigIcon { get; }

    /// <summary>
    /// Reads the provider's current message on every get, so it is not stored here.
    /// </summary>
    public string ActionMessage => this.messageProvider.Message;

    public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest
    {
        get { return this.Get<InteractionRequest<Confirmation>>(); }

        private set { this.Set(value); }
    }

    public string DragDropMessage
    {
        get { return this.Get<string>(); }

        private set { this.Set(value); }
    }

    public object? SelectedSecurityArea => null;

    /// <summary>
    /// True when HardwareId is null, empty or whitespace.
    /// </summary>
    public bool ShowTileMarker => string.IsNullOrWhiteSpace(this.Model.HardwareId);

    /// <summary>
    /// Uses the same test as ShowTileMarker, so the tooltip text appears only while the marker is
    /// shown. Otherwise the text is empty.
    /// </summary>
    public string TileMarkerToolTipText => string.IsNullOrWhiteSpace(this.Model.HardwareId) ? Properties.Resources.ComonentHardwareIdNeededToolTipText : string.Empty;

    public Visibility ShowSecurity
    {
        get
        {
            return this.Get<Visibility>();
        }

        private set
        {
            this.Set(value);
        }
    }

    public bool ShowWarningIcon
    {
        get
        {
            return this.Get<bool>();
        }

        private set
        {
            this.Set(value);
        }
    }

    public int ColorCode => 2;

    public DrawingBrush WarningIcon { get; }

    public ISmartIndex SmartIndex
    {
        // The wrapper holds delegates that read and write Model.SmartIndex, so it always works on
        // the model's current value. It is created on first access and reused after that.
        get => this.smartIndex ?? (this.smartIndex = new SmartIndex(() => this.Model.SmartIndex, (newValue) => this.Model.SmartIndex = newValue));
    }

    public DragDropOperations CanDrop(IDragDropOperationArgs operation)
    {
        // Only the first component transfer object counts. Any other dragged items are ignored.
        var transferObject = operation.DragItems.OfType<IComponentTransferObject>().ToList().FirstOrDefault();
        // Example: a tile with TypeUrn X and HardwareId "" receives a drag with ComponentUrn X and
        // HardwareId "H1", and the result is LinkMove. A tile whose HardwareId is null or "H0"
        // gets None, because the test needs exactly the empty string.
        return transferObject != null && this.Model.TypeUrn.Equals(transferObject.ComponentUrn) && this.Model.HardwareId == string.Empty && !string.IsNullOrWhiteSpace(transferObject.HardwareId) ? DragDropOperations.LinkMove : DragDropOperations.None;
    }

    public override Task ExecuteDrop(IDragDropOperationArgs operation)
    {
        // Other request kinds skip pairing but still reach base.ExecuteDrop.
        if (operation.Request == DragDropOperations.LinkMove)
        {
            var transferObject = operation.DragItems.OfType<IComponentTransferObject>().ToList().FirstOrDefault();
            if (transferObject != null)
            {
                // Pairs this tile's model with the hardware ID carried by the dragged object.
                this.AlarmComponentService.PairComponent(this.Model, transferObject.HardwareId);
            }
        }

        return base.ExecuteDrop(operation);
    }

    /// <summary>
    /// Returns null when the model is not of type T.
    /// </summary>
    public T GetModel<T>() where T : class => this.Model as T;

    public ITransferObject CreateTransferObject()
    {
        // The factory receives the model and the runtime class name of this view model.
        return this.transferObjectFactory.Create(this.Model, this.GetType().Name);
    }

    public void ShowLeafContent(bool withoutBreadCrumb = false)
    {
        // Opens the component navigation view for this component's Id. The bread-crumb flag is
        // passed through unchanged.
        this.openLeafView.Execute("AlarmComponentNavigationView", this.Id, withoutBreadCrumb);
    }

    private void ShowDetails(string regionName)
    {
        // Navigates the sidebar view into the given region for this model's Id.
        this.navigationRequestPerformer.PerformNavigation("AlarmComponentSidebarView", regionName, this.Model.Id, true);
    }
}
