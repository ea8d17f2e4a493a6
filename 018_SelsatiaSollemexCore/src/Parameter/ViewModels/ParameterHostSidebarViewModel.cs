/*
 * Sidebar view model for a parameter host: on construction it asks the factory for one view model
 * per parameter and sorts them by each parameter model's Index. The factory receives the host
 * model plus a Lazy that fetches the localized package host model from the localization service
 * only when it is first read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.ViewModels;

namespace Selsatia.Sollemex.Core.Parameter.ViewModels
{
    using System;

    public class ParameterHostSidebarViewModel : GenericSidebarViewModel<IParameterHostModel>, IParameterHostSidebarViewModel
    {
        public ParameterHostSidebarViewModel(IParameterHostModel model, IPropertyValidator nameValidator, IParameterViewModelFactory parameterViewModelFactory, ILocalizationService localizationService, IRepositoryFactory repositoryFactory, IVisualizationElementsCollection visualizationElementsCollection, ISetCategoryAndTypeService setCategoryAndTypeService)
            : base(model, nameValidator, repositoryFactory, localizationService, visualizationElementsCollection, setCategoryAndTypeService)
        {
            // Runs after the base constructor, so LocalizationService and Model are already set
            // when the Lazy is evaluated.
            this.ParameterViewModels = parameterViewModelFactory.Create(model, this.GetLocalizedModel());
            // A null result from the factory is accepted and simply leaves nothing to sort.
            if (this.ParameterViewModels != null)
            {
                // Sorting the default collection view leaves the underlying sequence unchanged;
                // bindings to the collection show it ordered by the property path "Model.Index",
                // ascending.
                CollectionViewSource.GetDefaultView(this.ParameterViewModels).SortDescriptions.Add(new SortDescription($"{nameof(IParameterViewModel.Model)}.{nameof(IParameterModel.Index)}", ListSortDirection.Ascending));
            }
        }

        [SuppressMessage("Microsoft.StyleCop.CSharp.SpecificationRules", "SA1401:FieldsMustBePrivate", Justification = @"We allow this as we have a non singelton class with fields.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1214:ReadonlyFieldsMustAppearBeforeNonReadonlyFields", Justification = @"Maintained for convenience")]
        [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2104:StaticFieldDeclarationsMustNotBeUsedInNonSingletonClasses", Justification = @"We allow this as it's only private the outside doesn't care")]
        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "Property of viewmodel")]
        public IEnumerable<IParameterViewModel> ParameterViewModels { get; }

        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1400:AccessModifierMustBeDeclared", Justification = @"special case properties allways return public")]
        private Lazy<IPackageParameterHostModel> GetLocalizedModel()
        {
            return new Lazy<IPackageParameterHostModel>(() => this.LocalizationService.GetPackageHostParameterModel(this.Model));
        }
    }
}
