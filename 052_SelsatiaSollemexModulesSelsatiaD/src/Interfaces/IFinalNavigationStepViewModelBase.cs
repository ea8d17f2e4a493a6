using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    /// <summary>
    ///     The <see cref="NavigationViewModelBase{TDialogType}.CurrentViewModel" /> property must point to an implementation of
    ///     this
    ///     interface, if the value shall be displayed in the final navigation step on the navigation page.
    /// </summary>
    public interface IFinalNavigationStepViewModelBase : IViewModel
    {
        /// <summary>
        ///     Gets the name of the navigated entity.
        /// </summary>
        string EntityName { get; }

        /// <summary>
        ///     Gets the icon resource name.
        /// </summary>
        string IconResource { get; }

        /// <summary>
        ///     Gets the command to open the main page.
        /// </summary>
        ICommand GoToMainPage { get; }
    }
}
