/*
 * Exposes the detach dialog's do-not-show-again flag and an asynchronous call that shows the
 * dialog only when needed.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces
{
    public interface IDualTecDetachDialogViewModel
    {
        bool DoNotShowAgain { get; set; }

        Task ShowIfNecessary();
    }
}
