/*
 * Runs a modal dialog in which the user picks a package component as parent for a sub-component.
 * The constructor wraps each available component in a view model and builds one for the
 * sub-component, whose name fills the information text. Setting SelectedComponent toggles
 * CanSelect; ShowDialog hands the view model to the dialog service and returns whatever model
 * Close received, null on cancel.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    public class ParentComponentSelectionViewModel : DialogViewModelBase<IPackageComponentModel>, IParentComponentSelectionViewModel
    {
        private readonly IDialogService dialogService;
        private readonly Func<IPackageComponentModel, IDeviceGenericComponentViewModel> componentViewModelCreator;

        public ParentComponentSelectionViewModel(IEnumerable<IPackageComponentModel> availableComponents,
            IPackageSubComponentModel packageSubComponentModel, IDialogService dialogService,
            Func<IPackageComponentModel, IPackageSubComponentModel, IDeviceSubComponentViewModel> subComponentViewModelCreator,
            Func<IPackageComponentModel, IDeviceGenericComponentViewModel> componentViewModelCreator)
        {
            this.dialogService = dialogService;
            this.componentViewModelCreator = componentViewModelCreator;
            ViewName = nameof(ParentComponentSelectionDialog);

            // Copied to an array because it is both projected into view models and asked for its
            // first element.
            var packageComponentModels = availableComponents.ToArray();

            InitComponents(packageComponentModels);

            // The sub-component view model is paired with the first available component, or null
            // when none are given.
            SubComponent = subComponentViewModelCreator(packageComponentModels.FirstOrDefault(), packageSubComponentModel);
            InformationText = string.Format(Resources.Resources.ParentComponentSelectionInformationText, SubComponent.Name);
        }

        public IDeviceSubComponentViewModel SubComponent { get; }

        public string InformationText { get; }

        public bool CanSelect
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IEnumerable<IDeviceGenericComponentViewModel> AvailableComponents { get; private set; }

        public IDeviceGenericComponentViewModel SelectedComponent
        {
            get { return Get<IDeviceGenericComponentViewModel>(); }
            set
            {
                Set(value);
                CanSelect = value != null;
            }
        }

        public void CloseDialog()
        {
            Close(null);
        }

        public void SelectComponent()
        {
            // Requires a selection, since SelectedComponent is dereferenced.
            Close(SelectedComponent.Model);
        }

        public IPackageComponentModel ShowDialog()
        {
            return dialogService.ShowDialog(this, false);
        }

        private void InitComponents(IEnumerable<IPackageComponentModel> availableComponents)
        {
            // Select is deferred, so the creator runs again each time AvailableComponents is
            // enumerated.
            AvailableComponents = availableComponents.Select(packageComponent => componentViewModelCreator(packageComponent));
        }
    }
}
