/*
 * View model for a building zoom header that wraps a service object, exposing its id, typed access
 * to the model and a command that navigates back.
 */
namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
  using System.Windows.Input;
  using Interfaces;
  using Sollemex.ConfigurationServiceClient.Contracts;
  using Sollemex.Core.Contracts;
  using Sollemex.Core.Contracts.Buildings;
  using Universal;
  using Universal.Mvvm;

  public class BuildingZoomHeaderViewModel : NotifyBindableBase, IBuildingZoomHeaderViewModel
  {
    private readonly INavigationService navigationService;

    public BuildingZoomHeaderViewModel(
        IServiceObject model,
        INavigationService navigationService)
    {
      this.navigationService = navigationService;
      this.Model = model;
      this.Id = model.Id;

      this.NavigateToParentCommand = new RelayCommand(_ => this.ExecuteNavigation());
    }

    public IIdObject Id { get; }

    public IServiceObject Model { get; }

    public ICommand NavigateToParentCommand { get; }

    /// <summary>
    /// True for anything except a location whose subtype is Building, so a building is treated as
    /// the top level.
    /// </summary>
    public bool HasParent =>
        this.Model is not ILocationModel locationModel ||
        locationModel.SubType is not Universal.Types.TypedElementSubTypeEnum.Building;

    public T GetModel<T>()
        where T : class
    {
      // Returns null instead of throwing when Model is not a T.
      return this.Model as T;
    }

    private void ExecuteNavigation()
    {
      this.navigationService.NavigateBack();
    }
  }
}
