/*
 * Presents one configurable commissioning component to a WPF view. It mirrors the model's name,
 * type, category, icon and location, and derives the status text, the error icon and the last
 * configuration time from the model's Result and its configuration state. The constructor wires
 * all of this up. It reads the location once through a short-lived repository and then follows
 * additions to that location collection. It also registers observers on Result and on the state's
 * StateEnum, and both observers call UpdateStatus. The navigate command moves to the component and
 * then closes both the popup and the commissioning window.
 */
namespace Selsatia.Sollemex.Core.Commissioning.DualTec.ViewModels
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces;
    using Selsatia.Sollemex.Core.Commissioning.Interfaces;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Icons;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Items;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Selsatia.Sollemex.Universal.Types;

    /// <inheritdoc cref="IDualTecConfigurableCommissioningComponentViewModel" />
    internal class DualTecConfigurableCommissioningComponentViewModel : NotifyBindableBase, IDualTecConfigurableCommissioningComponentViewModel
    {
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Lazy caches the first value it reads from Model.PackageId. Later replacement of Model
        /// through its public setter does not change the package id used by UpdateStatus.
        /// </summary>
        private readonly Lazy<string> packageId;
        private readonly IDuaTecConfigurationInformationService configurationInformationService;
        /// <summary>
        /// Value is first read in NavigateToComponentAndCloseCommissioning, so the view controller
        /// is not resolved until a navigation happens.
        /// </summary>
        private readonly Lazy<IViewController> viewController;

        /// <summary>
        /// Initializes a new instance of the <see cref="DualTecConfigurableCommissioningComponentViewModel"/> class.
        /// </summary>
        /// <param name="model">The corresponding model</param>
        /// <param name="iconResolver">icon resolver</param>
        /// <param name="setCategoryAndTypeService">setter for entity type and category</param>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="componentNavigator">The component navigator.</param>
        /// <param name="configurationInformationService">The device configuration information service.</param>
        /// <param name="viewController">The view controller.</param>
        public DualTecConfigurableCommissioningComponentViewModel(
            IConfigurableCommissioningComponent model,
            IVisualizationIconResolver iconResolver,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            IRepositoryFactory repositoryFactory,
            ILocatableItemNavigationHelper componentNavigator,
            IDuaTecConfigurationInformationService configurationInformationService,
            Lazy<IViewController> viewController)
        {
            this.IsSelectable = true;
            {
                this.Model = model;
                this.repositoryFactory = repositoryFactory;
                this.configurationInformationService = configurationInformationService;
                this.viewController = viewController;
                // The raw TypeUrn is a starting value; the type callback passed on the next line
                // may overwrite it with a localized type.
                this.LocalizedType = model?.Details?.TypeUrn;
                this.Icon = iconResolver.GetIconResourceKey(model?.Details?.IconId);
                this.packageId = new Lazy<string>(() => this.Model.PackageId);
                setCategoryAndTypeService.SetCategoryAndType(model?.Details, category => { this.Category = category; }, type => { this.LocalizedType = type; }, this);
                this.TogglePopup = new RelayCommand(_ => { this.IsPopupOpen = !this.IsPopupOpen; });
                // The command captures model and componentNavigator in its closure, so the
                // navigator needs no field of its own.
                this.NavigateToComponent = new RelayCommand(_ => { this.NavigateToComponentAndCloseCommissioning(model, componentNavigator); });
                // ObserveLocation reads this.Model.Details, so it has to run after Model has been
                // assigned above.
                this.ObserveLocation();

                PropertyObserverFactory.CreateStatic(
                    model,
                    () => model.Result,
                    stateChanged =>
                    {
                        this.UpdateStatus();
                    },
                    true).Register(this);

                // This observer is bound to the state object returned here, while UpdateStatus
                // re-reads GetConfigurationState on every call.
                var configurationInformation = this.Model.GetConfigurationState();
                PropertyObserverFactory.CreateStatic(
                        configurationInformation,
                        () => configurationInformation.StateEnum,
                        stateChanged =>
                        {
                            this.UpdateStatus();
                        },
                        true)
                    .Register(this);

                // Name is computed from Model.Name and has no change notification of its own, so
                // the model's Name changes are forwarded as a change of this property.
                PropertyObserverFactory.CreateStatic(model, nameof(model.Name), stateChanged => { this.RaisePropertyChanged(nameof(this.Name)); }, false).Register(this);
            }
        }

        /// <inheritdoc />
        public ICommand TogglePopup { get; }

        /// <inheritdoc />
        public ICommand NavigateToComponent { get; }

        /// <inheritdoc />
        public string ComponentLocationName { get => this.Get<string>(); set => this.Set(value); }

        /// <inheritdoc />
        public string LocalizedCurrentConfigurationState { get => this.Get<string>(); set => this.Set(value); }

        /// <inheritdoc />
        public string LocalizedRecommendedAction { get => this.Get<string>(); set => this.Set(value); }

        /// <inheritdoc />
        public DateTime LastConfiguration { get => this.Get<DateTime>(); private set => this.Set(value); }

        /// <inheritdoc />
        public string LocalizedType { get => this.Get<string>(); private set => this.Set(value); }

        /// <inheritdoc />
        public string Category { get => this.Get<string>(); private set => this.Set(value); }

        /// <inheritdoc />
        public string Name => this.Model.Name;

        /// <inheritdoc />
        public bool IsPopupOpen { get => this.Get<bool>(); set => this.Set(value); }

        /// <inheritdoc />
        public bool ShowErrorIcon { get => this.Get<bool>(); set => this.Set(value); }

        /// <inheritdoc />
        public string Icon { get; set; }

        /// <inheritdoc />
        public IConfigurableCommissioningComponent Model { get; set; }

        /// <inheritdoc />
        public bool IsTreeItemExpanderExpanded { get; set; }

        /// <inheritdoc />
        public bool IsTreeItemSelected { get; set; }

        /// <inheritdoc />
        public bool IsSelectable { get; }

        /// <inheritdoc />
        public bool HasRecommendedAction => this.LocalizedRecommendedAction != string.Empty;

        /// <summary>
        /// Navigates using the model's Details.Id, or null when either is missing, then clears
        /// IsPopupOpen and tells the view controller to close the commissioning window.
        /// </summary>
        private void NavigateToComponentAndCloseCommissioning(IConfigurableCommissioningComponent model, ILocatableItemNavigationHelper componentNavigator)
        {
            componentNavigator.NavigateToItemWithAssistantSupport(model?.Details?.Id);
            this.IsPopupOpen = false;
            this.viewController.Value.IsCommissioningWindowOpen = false;
        }

        /// <summary>
        /// Recomputes every status field from the current Result and configuration state; both
        /// observers registered in the constructor call it.
        /// </summary>
        private void UpdateStatus()
        {
            // The strings and the icon are reset first so text left from an earlier state is not
            // shown while the new values load. Both loads take string.Empty as an argument and
            // write their results through callbacks.
            this.LocalizedCurrentConfigurationState = string.Empty;
            this.LocalizedRecommendedAction = string.Empty;
            this.ShowErrorIcon = false;
            var resultLevel = this.Model.Result?.Status;
            var configurationState = this.Model.GetConfigurationState();
            // When the timestamp is null or cannot be parsed, LastConfiguration keeps its previous
            // value. A parsed value is converted to UTC, and ToUniversalTime treats a value
            // without an offset as local time.
            if (DateTime.TryParse(configurationState?.Timestamp, out var lastConfiguration))
            {
                this.LastConfiguration = lastConfiguration.ToUniversalTime();
            }

            // A null Result gives a null level, which matches neither case, so the icon stays
            // hidden.
            this.ShowErrorIcon = resultLevel == ResultLevel.Error || resultLevel == ResultLevel.ConditionalSuccess;
            AsyncProperty.Load(this.configurationInformationService.GetLocalizedError(configurationState, this.packageId.Value), string.Empty, localizedError => { this.LocalizedCurrentConfigurationState = localizedError; });
            AsyncProperty.Load(this.configurationInformationService.GetLocalizedRecommendedAction(configurationState, this.packageId.Value), string.Empty, localizedAction => { this.LocalizedRecommendedAction = localizedAction; });

            // Equals against a null StateEnum is false, so a missing configuration state never
            // triggers the restart below.
            if (ComponentResultStates.NotTouched.Equals(configurationState?.StateEnum)
                || ComponentResultStates.ConfigurationInProgress.Equals(configurationState?.StateEnum))
            {
                // restart config after connection recover
                if (this.Model.Progress.Equals(-1d))
                {
                    this.Model.SetInitialConfiguringProgress();
                }
            }
        }

        private void ObserveLocation()
        {
            // The repository is disposed at the end of this block. With a null factory or a null
            // repository, components is null and the location name ends up null.
            using (var repository = this.repositoryFactory?.CreateRepository())
            {
                var components = repository?.GetAssociatedEntities<ILocationModel>(this.Model.Details, QualifiedName.ComponentsAndTypedElementAssociation);

                new CollectionObserverFactory().Observe(components).OnChangeDo(this.UpdateLocationName).Register(this);

                // Only the first associated location's name is shown.
                this.ComponentLocationName = components?.FirstOrDefault()?.EntityName;
            }
        }

        private void UpdateLocationName(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Only Add actions update the name; removals and resets leave the last known name in
            // place.
            if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                // Takes the first added item that is an ILocationModel. If no item matches, the
                // name becomes null.
                var location = notifyCollectionChangedEventArgs.NewItems?.OfType<ILocationModel>()?.FirstOrDefault();
                this.ComponentLocationName = location?.EntityName;
            }
        }
    }
}
