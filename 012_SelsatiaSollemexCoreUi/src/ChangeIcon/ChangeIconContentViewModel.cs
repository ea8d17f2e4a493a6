/*
 * Backs the icon picker. It offers a lazily built list of visualization elements sorted by text,
 * tracks the selected icon, and writes a newly chosen icon to the model of the shared context
 * provider's current context. Whenever the provider's CurrentContext changes, the selection is
 * reset to the element whose IconId string equals the model's. UpdateSelectedElement saves a
 * changed icon through a new repository and then publishes ChangeIconClosePopupEvent, which
 * ChangeIconControlViewModel handles by closing its popup. When the icon is unchanged, nothing is
 * saved and no close event is sent.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeIcon
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ChangeIcon;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Mvvm;

    using global::Prism.Events;

    public class ChangeIconContentViewModel : NotifyBindableBase, IChangeIconContentViewModel
    {
        private readonly IRepositoryFactory repositoryFactory;

        private readonly IChangeIconContextProvider changeIconContextProvider;

        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Lazy, so the element collection is read and its sort applied on the first access of
        /// VisualizationElements, not in the constructor.
        /// </summary>
        private Lazy<ICollection<IVisualizationElement>> visualizationItems;

        public ChangeIconContentViewModel(
            IRepositoryFactory repositoryFactory,
            IVisualizationElementsCollection visualizationElementsCollection,
            IChangeIconContextProvider changeIconContextProvider,
            IEventAggregator eventAggregator)
        {
            this.repositoryFactory = repositoryFactory;
            this.changeIconContextProvider = changeIconContextProvider;
            this.eventAggregator = eventAggregator;

            // Only wraps the fetch in a Lazy; the collection itself is not touched yet.
            this.InitializeVisualizationItems(visualizationElementsCollection);

            this.UpdateSelectedElement = new RelayCommand(_ => this.UpdateIconOnModel(), false);

            // Each CurrentContext change on the provider reselects the icon that matches the new
            // context's model.
            PropertyObserverFactory.CreateStatic(
                    this.changeIconContextProvider,
                    () => this.changeIconContextProvider.CurrentContext,
                    _ => this.UpdateOnContextChanged(),
                    false)
                .Register(this);
        }

        /// <inheritdoc />
        public ICommand UpdateSelectedElement { get; }

        /// <inheritdoc />
        public ICollection<IVisualizationElement> VisualizationElements
        {
            get
            {
                return this.visualizationItems.Value;
            }
        }

        /// <inheritdoc />
        public IVisualizationElement SelectedIcon
        {
            get
            {
                return this.Get<IVisualizationElement>("SelectedIcon");
            }

            set
            {
                this.Set(value, "SelectedIcon");
            }
        }

        private void InitializeVisualizationItems(IVisualizationElementsCollection visualizationElementsCollection)
        {
            this.visualizationItems = new Lazy<ICollection<IVisualizationElement>>(() =>
            {
                var collection = visualizationElementsCollection.Items;
                // The sort goes on the collection's default view, so views bound to that same
                // collection show elements in ascending Text order. The collection's own order is
                // not changed.
                CollectionViewSource.GetDefaultView(collection).SortDescriptions.Add(new SortDescription(nameof(IVisualizationElement.Text), ListSortDirection.Ascending));
                return collection;
            });
        }

        private void UpdateIconOnModel()
        {
            // With nothing selected, the command does nothing.
            if (this.SelectedIcon == null)
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var model = this.changeIconContextProvider.CurrentContext.Model;
                var iconId = this.SelectedIcon.IconId.ToString();
                // The element's IconId is turned into a string and compared with the model's
                // string IconId. A match means no change, so nothing is saved and the popup stays
                // open.
                if (!model.IconId.Equals(iconId))
                {
                    model.IconId = iconId;
                    repository.Update(model);
                    repository.SaveChanges("ChangeLogUpdateIcon", new LocalizationElement(model.EntityName));
                    // The close event is published only after SaveChanges, so popups close only
                    // when a change was stored.
                    this.eventAggregator.GetEvent<ChangeIconClosePopupEvent>().Publish(new SelsatiaEventArgs());
                }
            }
        }

        private void UpdateOnContextChanged()
        {
            this.SelectedIcon = this.GetCurrentIcon();
        }

        private IVisualizationElement GetCurrentIcon()
        {
            // This returns null when no element's IconId string matches, which clears
            // SelectedIcon. The first call also builds the Lazy collection.
            return this.VisualizationElements.FirstOrDefault(element => element.IconId.ToString().Equals(this.changeIconContextProvider.CurrentContext.Model.IconId));
        }
    }
}
