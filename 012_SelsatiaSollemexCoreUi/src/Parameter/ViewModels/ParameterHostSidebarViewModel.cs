/*
 * Sidebar view model for a generic parameter host. It keeps the header text in step with the
 * entity name. It exposes an ordering handle when the model is ordered. It lists the host's
 * parameter view models, built by the combined factory, sorted by each parameter's Index. Child
 * hosts are supplied later through SetParameterHostChildren. Their default collection view is
 * sorted by SmartIndex and refreshed on every change to that collection. The localized package
 * model is handed to the factory lazily, through a Lazy that calls the localization service on
 * first access.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Data;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Core.Contracts.ViewModel;
    using Selsatia.Sollemex.Core.Ui.ViewModel;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Mvvm;

    public class ParameterHostSidebarViewModel : GenericSidebarViewModel<IGenericParameterHostModel>, IParameterHostSidebarViewModel
    {
        public ParameterHostSidebarViewModel(
            IGenericParameterHostModel model,
            IPropertyValidator nameValidator,
            ICombinedParameterViewModelFactory parameterViewModelFactory,
            ILocalizationService localizationService,
            IRepositoryFactory repositoryFactory,
            IVisualizationElementsCollection visualizationElementsCollection,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator)
            : base(model, nameValidator, repositoryFactory, localizationService, visualizationElementsCollection, setCategoryAndTypeService, genericRenameEntityHandlerCreator)
        {
            // Sets the header once, then observes EntityName so renames update the header too.
            void InitializeSmartIndex()
            {
                this.HeaderName = this.Model.EntityName;
                PropertyObserverFactory
                    .CreateStatic(this.Model, () => this.Model.EntityName, (IGenericParameterHostModel ignore) => this.HeaderName = this.Model.EntityName)
                    .Register(this);
                
                var baseModel = this.Model;
                // The wrapper reads and writes straight through to the model's SmartIndex. It
                // stays null for models that are not IOrderedModel.
                this.SmartIndex = baseModel is IOrderedModel orderedModel ? new SmartIndex(() => orderedModel.SmartIndex, si => orderedModel.SmartIndex = si) : null;
            }

            InitializeSmartIndex();
            
            // With the combined factory shown, the Lazy is evaluated during this call, because the
            // model is always a generic parameter host.
            this.ParameterViewModels = parameterViewModelFactory.Create(model, this.GetLocalizedModel());

            if (this.ParameterViewModels != null)
            {
                // The sort applies to the collection's default view, which bindings to this
                // collection share. The underlying collection's order is unchanged. "Model.Index"
                // is a property path resolved on each parameter view model.
                CollectionViewSource.GetDefaultView(this.ParameterViewModels).SortDescriptions.Add(new SortDescription("Model.Index", ListSortDirection.Ascending));
            }
        }

        public string HeaderName
        {
            get => this.Get<string>();

            set => this.Set(value);
        }

        public ISmartIndex SmartIndex { get; private set; }

        public IEnumerable<IParameterViewModel> ParameterViewModels { get; }

        public IObservableCollection<IParameterHostSidebarViewModel> ParameterHostChildren { get; private set; }

        public void SetParameterHostChildren(IObservableCollection<IParameterHostSidebarViewModel> value)
        {
            this.ParameterHostChildren = value;

            if (this.ParameterHostChildren != null)
            {
               // Sorts the children's shared default view by each child's SmartIndex property.
               CollectionViewSource.GetDefaultView(this.ParameterHostChildren).SortDescriptions.Add(new SortDescription("SmartIndex", ListSortDirection.Ascending));
               // Refreshing on every change to the children collection re-applies the sort to the
               // view.
               new CollectionObserverFactory()
                    .Observe(this.ParameterHostChildren)
                    .OnChangeDo(ignore => CollectionViewSource.GetDefaultView(this.ParameterHostChildren).Refresh())
                    .Register(this);
            }
        }

        /// <summary>
        /// Renaming needs no extra work beyond what the base class does.
        /// </summary>
        protected override void AdditionalChangeNameAction(IRepository repository)
        {
        }

        private Lazy<IPackageParameterHostBaseModel> GetLocalizedModel()
        {
            // The Lazy caches its result, so the localization service is asked at most once per
            // created instance.
            return new Lazy<IPackageParameterHostBaseModel>(() => this.LocalizationService.GetPackageHostParameterModel(this.Model));
        }
    }
}
