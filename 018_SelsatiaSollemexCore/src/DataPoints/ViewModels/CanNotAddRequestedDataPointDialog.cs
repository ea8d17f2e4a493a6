/*
 * Message dialog reporting that a data point cannot be added because the maximum amount would be
 * exceeded. It has a single Ok command.
 */
using Selsatia.Sollemex.Core.Dialogs;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels
{
    public class CanNotAddRequestedDataPointDialog : MessageDialogViewModel, ICanNotAddRequestedDataPointDialog
    {
        public CanNotAddRequestedDataPointDialog(IDialogService dialogService)
            : base(dialogService)
        {
            // Adding the command to Commands subscribes the base view model to it, so running it
            // closes the dialog.
            Commands.Add(new MessageDialogCommand(Close, Resource.Ok, true, true));
            Title = Resource.UnableToAddDataPointHeader;
            Content = Resource.MaximumAmountOfDataPointsExceededHint;
        }
    }
}
