/*
 * Wraps a trade model so its name and icon can be edited and saved. The editable name is kept in a
 * local buffer that is validated on each change and written to the model only by the name command,
 * which trims it and saves only if the trimmed text differs. Property observers reload the buffer
 * and the icon selection whenever the model's name or icon id changes elsewhere. Every save goes
 * through the trade service with a change-log id chosen by whether the trade is a trade
 * collection.
 */
namespace Selsatia.Sollemex.Modules.Visualization.ViewModels
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Selsatia.Sollemex.Universal.Types;

    public class TradeViewModel : ValidatableBindableBase, ITradeViewModel
    {
        private readonly ITradeService tradeService;
        private readonly IVisualizationElementsCollection visualizationElementsCollection;

        /// <summary>
        /// Holds the edited name. SetInternalName writes it directly, without validation or change
        /// notification.
        /// </summary>
        private string entityName;

        public TradeViewModel(
            ITradeModel model,
            ITradeService tradeService,
            IVisualizationElementsCollection visualizationElementsCollection)
        {
            this.Model = model;
            this.tradeService = tradeService;
            this.visualizationElementsCollection = visualizationElementsCollection;

            // With a null model, no initial icon is selected and no observers are registered, but
            // the commands are still created.
            if (this.Model != null)
            {
                this.UpdateSelectedIconProperty(this.Model);

                this.SetInternalName();

                // A name change on the model replaces any unsaved edit in the buffer and clears
                // its errors.
                var tradeNameProperty = PropertyObserverFactory.CreateStatic(
                    this.Model,
                    () => this.Model.EntityName,
                    action => this.UpdateTradeNameProperty());
                tradeNameProperty.Register(this);

                var tradeIconIdProperty = PropertyObserverFactory.CreateStatic(
                    this.Model,
                    () => this.Model.IconId,
                    this.UpdateSelectedIconProperty);
                tradeIconIdProperty.Register(this);
            }

            this.UpdateNameCommand = new RelayCommand(
                this.ExecuteUpdateName,
                this.CanExecuteUpdateName);

            this.UpdateIconCommand = new RelayCommand(
                this.ExecuteUpdateIcon,
                this.CanExecuteUpdateIcon);

            // Saves the model as it is, with no checks, under the general change-log id.
            this.UpdateCommand = new RelayCommand(_ => this.ExecuteUpdate());
        }

        public ITradeModel Model { get; }

        public IVisualizationElement SelectedIcon
        {
            get => this.Get<IVisualizationElement>();
            set => this.Set(value);
        }

        public ICollection<IVisualizationElement> IconSet => this.visualizationElementsCollection.Items;

        public ICommand UpdateNameCommand { get; }

        public ICommand UpdateIconCommand { get; }

        public ICommand UpdateCommand { get; }

        public string EntityName
        {
            get => this.entityName;
            set
            {
                this.entityName = value;
                this.ValidateName(value);

                this.RaisePropertyChanged();
            }
        }

        public string Type => this.GetLocalizedTradeType();

        private bool CanExecuteUpdateName(object ignore)
        {
            // Compares the untrimmed buffer. "Foo " against a model name of "Foo" enables the
            // command, and ExecuteUpdateName then trims the buffer and saves nothing.
            return !this.Model.EntityName.Equals(this.EntityName) &&
                   !this.GetErrors(() => this.EntityName).Any();
        }

        private bool CanExecuteUpdateIcon(object ignore)
        {
            // Compares the model's string id with the selected element's id formatted with the
            // invariant culture, so the selection 12 against a model id of "12" keeps the command
            // disabled.
            return this.SelectedIcon != null && !string.Equals(this.Model.IconId, this.GetSelectedIconId());
        }

        private void ExecuteUpdateName(object ignore)
        {
            // Assigning through the property revalidates the trimmed text and raises the change
            // notification.
            this.EntityName = this.EntityName.Trim();

            if (!this.Model.EntityName.Equals(this.EntityName))
            {
                this.Model.EntityName = this.EntityName;

                // The same model type is logged under different change-log ids for trade
                // collections and for single trades.
                var logTransactionId = this.Model.SubType.Equals(TypedElementSubTypeEnum.TradeCollection) ? "ChangeLogUpdatedTradeCollectionName" : "ChangeLogUpdatedTradeName";

                this.tradeService.Update(this.Model, logTransactionId);
            }
        }

        private void ExecuteUpdateIcon(object ignore)
        {
            var idString = this.GetSelectedIconId();

            if (!string.Equals(this.Model.IconId, idString))
            {
                this.Model.IconId = idString;

                var logTransactionId = this.Model.SubType.Equals(TypedElementSubTypeEnum.TradeCollection) ? "ChangeLogUpdatedTradeCollectionIcon" : "ChangeLogUpdatedTradeIcon";

                this.tradeService.Update(this.Model, logTransactionId);
            }
        }

        private void UpdateSelectedIconProperty(ITradeModel tradeModel)
        {
            // A missing or non-numeric IconId leaves the current selection. An unknown number sets
            // the selection to null, which disables the icon command.
            if (int.TryParse(tradeModel?.IconId, out var icon))
            {
                this.SelectedIcon = this.visualizationElementsCollection[icon];
            }
        }

        private void ExecuteUpdate()
        {
            this.tradeService.Update(this.Model, "ChangeLogUpdatedTrade");
        }

        private string GetSelectedIconId()
        {
            // Relies on SelectedIcon being non-null, which CanExecuteUpdateIcon checks before the
            // command runs.
            return this.SelectedIcon.IconId.ToString(CultureInfo.InvariantCulture);
        }

        private void UpdateTradeNameProperty()
        {
            // Errors from the discarded edit are cleared first, because the buffer is reloaded
            // from the model without revalidation.
            this.ErrorsContainer.ClearErrors(() => this.EntityName);

            this.SetInternalName();

            this.RaisePropertyChanged(() => this.EntityName);
        }

        private void ValidateName(string newName)
        {
            // Errors are always reset first, so a valid name removes the errors left by an earlier
            // invalid one.
            this.ErrorsContainer.ClearErrors(() => this.EntityName);

            var errors = this.ValidateTradeName(newName).ToList();

            if (errors.Any())
            {
                this.ErrorsContainer.SetErrors(() => this.EntityName, errors);
            }
        }

        private IEnumerable<string> ValidateTradeName(string newName)
        {
            // The only rule is that the name is not null, empty or whitespace.
            if (string.IsNullOrWhiteSpace(newName))
            {
                yield return Resources.TradeValidationNameIsEmpty;
            }
        }

        private void SetInternalName()
        {
            this.entityName = this.Model.EntityName;
        }

        private string GetLocalizedTradeType()
        {
            // The subtype's enum name is used as the resource key, and the raw name is shown when
            // no localized text exists.
            var localizedName = Resources.ResourceManager.GetString(this.Model.SubType.ToString());
            if (string.IsNullOrEmpty(localizedName))
            {
                localizedName = Model.SubType.ToString();
            }
            return localizedName;
        }
    }
}
