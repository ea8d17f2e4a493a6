/*
 * Describes a dialog with a title, content, help chapter, automation id and a list of commands.
 * ShowDialogAsync returns a task for the chosen command, Show opens the dialog and Close ends it
 * with a given result. AddCommand adds a command from an action, a label and a default flag.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDialogBase
    {
        ObservableCollection<MessageDialogCommand> Commands { get; }
        string Content { get; set; }
        string Title { get; set; }
        string HelpChapter { get; set; }
        string AutomationId { get; set; }
        bool HideHeaderIcons { get; set; } 

        Task<MessageDialogCommand> ShowDialogAsync();

        void Show();
        void Close(MessageDialogCommand result);

        void AddCommand(System.Action<MessageDialogCommand> action, string label, bool isDefault, string automationId = "");
    }
}
