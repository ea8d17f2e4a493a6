/*
 * Presents an undo or redo entry by wrapping the message of the change-log entry it refers to.
 */
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.ChangeLog
{
	public class UndoRedoChangeLogItemViewModel : ChangeLogItemViewModel
	{
		public UndoRedoChangeLogItemViewModel(IUndoRedoChangeLogItemModel model, 
			IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel> creator,
			IChangeLogItemsGroupHeaderCreator groupHeaderCreator)
			: base(model, groupHeaderCreator)
		{
            // Builds a view model for the wrapped entry only to borrow its Message. A null result
            // gives a null message, which interpolates as empty text.
            var vm = creator.Create(model.ChangeLog);
		    this.SetMessageString(vm?.Message, model.IsUndo);
		}

        private void SetMessageString(string changeLogMessage, bool isUndo)
		{
		    // The text is the undo or redo resource string, then a colon and a space, then the
		    // inner message.
		    if (isUndo)
		    {
		        this.Message = string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                    $"{Resources.Resources.ChangeLogMessageUndo}: {changeLogMessage}");
		    }
		    else
		    {
                this.Message = string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                    $"{Resources.Resources.ChangeLogMessageRedo}: {changeLogMessage}");
            }
		}
	}
}
