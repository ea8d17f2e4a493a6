/*
 * View model behind the scene configuration view, hosting the building zoom region. Navigate zooms
 * to the building root without selecting anything. NextSceneCommand moves to the next scene
 * through INextSceneHandler, or shows an information dialog when the project contains no scene
 * function. Leaving for any view other than the function sidebar unregisters the sidebar.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Prism.Regions;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
  public class AssistantSceneConfigurationStepViewModel
    : NotifyBindableBase, IAssistantSceneConfigurationStepViewModel
  {
    #region fields
    private const string FunctionModelUrn = "de.selsatia.schema.functions.FunctionScene";
    private const string FunctionModelChannelTypeId = "FunctionScene.Scene";

    /// <summary>
    /// Named sidebarService but holds the selection observer passed in, whose registration
    /// OnNavigatedFrom removes.
    /// </summary>
    private readonly IBuildingZoomViewSelectionObserver sidebarService;
    private readonly IBuildingZoomViewModel buildingZoomViewModel;
    private readonly INextSceneHandler nextSceneHandler;
    private readonly IFunctionService functionService;
    private readonly Func<IDialogBase> messageDialogCreator;
    #endregion

    #region constructor, dispose
    public AssistantSceneConfigurationStepViewModel(
      IBuildingZoomViewSelectionObserver selectionObserver,
      IBuildingZoomViewModel buildingZoomViewModel,
      INextSceneHandler nextSceneHandler,
      IFunctionService functionService,
      Func<IDialogBase> messageDialogCreator)
    {
      sidebarService = selectionObserver;
      this.buildingZoomViewModel = buildingZoomViewModel;
      this.nextSceneHandler = nextSceneHandler;
      this.functionService = functionService;
      this.messageDialogCreator = messageDialogCreator;
      NextSceneCommand = new RelayCommand(ShowNextScene, false);
    }
    #endregion

    #region properties
    public string BuildingZoomViewRegionName => "AssistantSceneConfigurationBuilding";
    public ICommand NextSceneCommand { get; set; }
    #endregion

    #region methods (IBuildingNavigationAware)
    public bool NeedsInitialNavigation()
    {
      return false;
    }

    public void Navigate(bool withoutBreadCrumb)
    {
      // The root id is the zoom target, so every Navigate starts at the top level of the building.
      IIdObject selectedItem = buildingZoomViewModel.GetRootId();
      buildingZoomViewModel.ZoomInWithOutSelectedItem(selectedItem, withoutBreadCrumb);
    }
    #endregion

    #region methods (INavigationAware)
    public void OnNavigatedTo(NavigationContext navigationContext)
    {

    }

    /// <summary>
    /// Returning true lets Prism reuse this instance for every navigation request to the view.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
      return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
      // The sidebar registration is kept when navigating to the function sidebar view and removed
      // for any other target.
      if (navigationContext.Uri.GetViewName() != ViewNames.FunctionSideBarView)
      {
        sidebarService.UnregisterSidebar();
      }
    }
    #endregion

    #region methods
    private bool IsSceneFunction(IFunctionModel functionModel)
    {
      return
        functionModel.Urn.Equals(FunctionModelUrn)
        && functionModel.ChannelTypeId.Equals(FunctionModelChannelTypeId);
    }

    private void ShowNextScene(object obj)
    {
      // A null function collection counts as having no scenes, which leads to the message dialog.
      bool hasScenes = functionService.GetFunctions()?.Any(IsSceneFunction) == true;
      if (hasScenes)
      {
        nextSceneHandler.Execute();
        return;
      }

      CreateAndShowMessageDialog();
    }

    private void CreateAndShowMessageDialog()
    {
      IDialogBase messageDialog = messageDialogCreator();
      messageDialog.Title = Resources.Resources.AssistantSceneConfigurationStepNoSceneTitle;
      messageDialog.Content = Resources.Resources.AssistantSceneConfigurationStepNoSceneContent;
      // The only command is an OK button whose action does nothing, so the dialog just informs the
      // user.
      messageDialog.Commands.Add(new MessageDialogCommand(_ => { }, Resources.Resources.Ok, true));
      // The call is not awaited, so ShowNextScene returns before the dialog closes.
      messageDialog.ShowDialogAsync();
    }
    #endregion
  }
}
