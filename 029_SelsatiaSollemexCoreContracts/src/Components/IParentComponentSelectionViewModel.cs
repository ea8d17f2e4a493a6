using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Dialog to choose the host component when adding a sub component.
    /// </summary>
    public interface IParentComponentSelectionViewModel : IDialogViewModel<IPackageComponentModel>
    {
        IEnumerable<IDeviceGenericComponentViewModel> AvailableComponents { get; }
        IDeviceGenericComponentViewModel SelectedComponent { get; set; }
        string InformationText { get; }
        /// <summary>
        /// Gates SelectComponent; false until a component is selected.
        /// </summary>
        bool CanSelect { get; }

        /// <summary>
        /// Closes without a selection, so ShowDialog returns null.
        /// </summary>
        void CloseDialog();
        void SelectComponent();
        
        /// <summary>
        /// Shows the dialog and returns the selected parent package instance or <c>null</c>
        /// </summary>
        /// <returns>Either a valid parent instance or <c>null</c></returns>
        IPackageComponentModel ShowDialog();
    }
}
