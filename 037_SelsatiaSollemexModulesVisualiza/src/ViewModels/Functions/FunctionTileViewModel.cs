/*
 * Tile view model for one function in the building visualization. Renaming goes through the
 * generic base, with the service update added after a name change. The tile acts as a drag source
 * whose payload comes from the function service. Icon and BigIcon are kept in step with the
 * model's IconId through a property observer. Commands open the icon popup, the function side bar
 * or the function's navigation view. Warning, colour and security members return fixed values.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Core.Ui.ChangeIcon;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
  public class FunctionTileViewModel : GenericRenamableStructureItemBase, IFunctionTileViewModel
  {
    private readonly IActionMessage messageProvider;
    private readonly IFunctionModel model;
    private readonly INavigationRequestPerformer navigator;
    private readonly IBuildingZoomViewLeafNavigator openLeafView;
    private readonly IChangeIconControlFactory changeIconControlFactory;
    private readonly IFunctionService functionService;
    private readonly IVisualizationIconResolver visualizationIconResolver;
    /// <summary>
    /// Created on first read of SmartIndex and reused afterwards.
    /// </summary>
    private SmartIndex smartIndex;

    /// <summary>
    /// Tile of the given function: its device is the one the function represents, the icon follows
    /// the model's IconId and the side bar opens in the region that the command passes.
    /// </summary>
    public FunctionTileViewModel(
      IFunctionModel model,
      IActionMessage messageProvider,
      INavigationRequestPerformer navigator,
      IBuildingZoomViewLeafNavigator openLeafView,
      IChangeIconControlFactory changeIconControlFactory,
      IFunctionService functionService,
      IVisualizationIconResolver visualizationIconResolver,
      Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator)
      : base(model, genericRenameEntityHandlerCreator)
    {
      this.model = model;
      this.messageProvider = messageProvider;
      this.navigator = navigator;
      this.openLeafView = openLeafView;
      this.changeIconControlFactory = changeIconControlFactory;
      this.functionService = functionService;
      this.visualizationIconResolver = visualizationIconResolver;
      IsDragSource = true;
      // Resolved once here; it is not refreshed if the function later moves to another device.
      ParentDevice = functionService.GetAssociatedDevice(model);
      ChangeIconCommand = new RelayCommand(_ => OpenIconPopup(), true);
      // The predicate always returns false, so this command can never execute.
      CreateCommand = new RelayCommand(_ => { }, _ => false, false);
      // The command parameter is the target region name; a non-string parameter reaches
      // ShowSidebar as null.
      ShowDetailsCommand = new RelayCommand(regionName => ShowSidebar(regionName as string), _ => true, false);
      // Whether the tile can open is decided by openLeafView.CanShowLeafContent.
      OpenCommand = new RelayCommand(_ => ShowLeafContent(), openLeafView.CanShowLeafContent, true);
      AssignUiType();
      // AssignUiType runs once above for the initial icon, and this observer repeats it whenever
      // IconId changes.
      PropertyObserverFactory.CreateStatic(Model, () => Model.IconId, _ => AssignUiType()).Register(this);
    }

    public ICommand ChangeIconCommand { get; }

    public ICommand CreateCommand { get; }

    public string ActionMessage
    {
      get
      {
        return messageProvider.Message;
      }
    }

    public string DragDropMessage
    {
      get
      {
        return Model.EntityName;
      }
    }

    public IIdObject Id
    {
      get
      {
        return model.Id;
      }
    }

    public IFunctionModel Model
    {
      get
      {
        return model;
      }
    }

    /// <summary>
    /// The wrapper reads and writes Model.SmartIndex through delegates, so it always reflects the
    /// model's current value instead of a copy.
    /// </summary>
    public ISmartIndex SmartIndex => smartIndex ?? (smartIndex = new SmartIndex(() => Model.SmartIndex, newValue => Model.SmartIndex = newValue));

    /// <summary>
    /// Function tiles never show a warning; ColorCode and WarningIcon below are likewise fixed.
    /// </summary>
    public bool ShowWarningIcon
    {
      get
      {
        return false;
      }
    }

    public int ColorCode
    {
      get
      {
        return 1;
      }
    }

    public DrawingBrush WarningIcon
    {
      get
      {
        return null;
      }
    }

    public Prism.Interactivity.InteractionRequest.InteractionRequest<Prism.Interactivity.InteractionRequest.Confirmation> DeleteBuildingPartConfirmationRequest { get; }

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

    public string Icon
    {
      get
      {
        return Get<string>("Icon");
      }
      set
      {
        Set(value, "Icon");
      }
    }

    public string BigIcon
    {
      get
      {
        return Get<string>("BigIcon");
      }
      set
      {
        Set(value, "BigIcon");
      }
    }

    public IPhysicalDeviceModel ParentDevice { get; }

    /// <inheritdoc />
    public T GetModel<T>() where T : class
    {
      // Returns null when the function model is not of type T.
      return Model as T;
    }

    /// <inheritdoc />
    public ITransferObject CreateTransferObject()
    {
      return functionService.CreateTransferObject(Model);
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return Model.EntityName;
    }

    /// <summary>
    /// Keeps the breadcrumb by default, whereas ShowSidebar omits it by default.
    /// </summary>
    public void ShowLeafContent(bool withoutBreadCrumb = false)
    {
      openLeafView.Execute("FunctionNavigationView", Id, withoutBreadCrumb);
    }

    public void DeleteFunction<T>(T repository) where T : IDisposable
    {
      // Only IRepository implementations are accepted; any other disposable throws
      // ArgumentException.
      if (!(repository is IRepository structureAccess))
        throw new ArgumentException("Argument must be type of IRepository");

      functionService.Delete(Model, structureAccess, false);
    }

    protected override void AdditionalChangeNameAction(IRepository repository)
    {
      functionService?.Update(Model, repository);
    }

    /// <summary>
    /// The popup view model is created on first use and reused for later openings.
    /// </summary>
    private void OpenIconPopup()
    {
      if (ChangeIconViewModel == null)
      {
        CreateIconPopUp();
      }

      ChangeIconViewModel?.OpenPopup();
    }

    private void CreateIconPopUp()
    {
      ChangeIconViewModel = changeIconControlFactory.CreateChangeIconViewModel(Model);
    }

    private void ShowSidebar(string sideBarRegion, bool withoutBreadCrumb = true)
    {
      navigator.PerformNavigation("FunctionSideBarView", sideBarRegion, Id, withoutBreadCrumb);
    }

    private void AssignUiType()
    {
      // Both icon properties receive the same resource key resolved from IconId.
      Icon = BigIcon = visualizationIconResolver.GetIconResourceKey(model.IconId);
    }
  }
}
