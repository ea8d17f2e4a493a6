/*
 * Finds the parent component for a sub-component by asking the user. When there is at least one
 * candidate, the injected creator builds a selection view model from the candidates and the
 * sub-component, and the result of that dialog is returned. With no candidates, no view model is
 * built and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    internal class ParentComponentSelectorDialogFactory : IParentComponentResolver
    {
        /// <summary>
        /// Takes the candidate parents and the sub-component being placed. It is called at most
        /// once per GetParent call.
        /// </summary>
        private readonly Func<IEnumerable<IPackageComponentModel>, IPackageSubComponentModel, IParentComponentSelectionViewModel> parentComponentSelectionViewModelCreator;

        public ParentComponentSelectorDialogFactory(Func<IEnumerable<IPackageComponentModel>, IPackageSubComponentModel, IParentComponentSelectionViewModel> parentComponentSelectionViewModelCreator)
        {
            this.parentComponentSelectionViewModelCreator = parentComponentSelectionViewModelCreator;
        }

        public IPackageComponentModel GetParent(IEnumerable<IPackageComponentModel> possibleParents, IPackageSubComponentModel packageSubComponentModel)
        {
            if (possibleParents.Any())
            {
                var viewModel = parentComponentSelectionViewModelCreator(possibleParents, packageSubComponentModel);
                return viewModel.ShowDialog();
            }

            return null;
        }
    }
}
