/*
 * Shows the dialog for a data point addition that cannot be made, and asynchronously returns the
 * chosen command.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Dialogs;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels
{
    public interface ICanNotAddRequestedDataPointDialog
    {
        Task<MessageDialogCommand> ShowDialogAsync();
    }
}
