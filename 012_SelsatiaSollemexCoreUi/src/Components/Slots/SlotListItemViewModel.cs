/*
 * Builds one list entry for a slot of a host. The constructor asks the connection service for the
 * operation id selected in the slot, resolves the channel model for that id on the host, and
 * stores it as Model. It then builds the parameter view models for that model. The localized
 * package model is passed as a Lazy, so the localization service is called only when something
 * reads its Value.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots;

public class SlotListItemViewModel : SlotItemViewModel, ISlotListItemViewModel
{
    private readonly ILocalizationService localizationService;
    private readonly ICombinedParameterViewModelFactory parameterViewModelFactory;
    private readonly ISlotConnectionService slotConnectionService;

    public SlotListItemViewModel(
        ISlotHostModel slotHostModel,
        ISlotModelBase slotModel,
        ILocalizationService localizationService,
        ICombinedParameterViewModelFactory parameterViewModelFactory,
        ISlotConnectionService slotConnectionService,
        IRepositoryFactory repositoryFactory)
        : base(slotHostModel, slotModel, localizationService, repositoryFactory)
    {
        this.localizationService = localizationService;
        this.parameterViewModelFactory = parameterViewModelFactory;
        this.slotConnectionService = slotConnectionService;
        // Runs last because it reads the three fields assigned above and the SlotHostModel and
        // SlotModel set by the base constructor.
        InitModel();
    }

    public string DisplayName => Name;

    /// <summary>
    /// Every instance of this class returns 2, which is the first sort key in the configuration
    /// list, ahead of SortableValue.
    /// </summary>
    public int GroupIndex => 2;

    public IParameterHostBaseModel Model { get; private set; }

    public IEnumerable<IParameterViewModel> ParameterViewModels { get; private set; }

    private void InitModel()
    {
        var selectedOperationId = slotConnectionService.GetSelectedOperationId(SlotHostModel, SlotModel);
        Model = slotConnectionService.GetChannelOfSelectedId(SlotHostModel, selectedOperationId);
        // When no channel resolves for the selected id, the item is hidden, and the list filters
        // in the configuration view drop it.
        IsVisible = Model != null;
        InitParameters();
    }

    private void InitParameters()
    {
        // Model is passed on unchanged even when it is null.
        ParameterViewModels = parameterViewModelFactory.Create(Model, GetLocalizedModel());
    }

    private Lazy<IPackageParameterHostBaseModel> GetLocalizedModel()
    {
        return new Lazy<IPackageParameterHostBaseModel>(() => localizationService.GetPackageHostParameterModel(Model));
    }
}
