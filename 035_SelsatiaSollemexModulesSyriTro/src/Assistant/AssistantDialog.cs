/*
 * Shows a simple message dialog built from an injected factory. The header becomes the title, the
 * content the body, and a single close command is added. When the factory is null or returns null,
 * Show does nothing.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    internal class AssistantDialog : IAssistantDialog
    {
        [NotNull]
        private readonly Func<IDialogBase> messageDialogCreator;

        public AssistantDialog(Func<IDialogBase> messageDialogCreator)
        {
            this.messageDialogCreator = messageDialogCreator;
        }

        public void Show(string header, string content, bool showHeader = true)
        {
            this.CreateErrorDialog(header, content, showHeader)?.Show();
        }

        private IDialogBase CreateErrorDialog(string header, string content, bool showHeader)
        {
            var dialog = this.messageDialogCreator?.Invoke();
            if (dialog != null)
            {
                // With showHeader false the header icons are hidden; the title is set either way.
                dialog.HideHeaderIcons = !showHeader;
                dialog.Title = header;
                dialog.Content = content;
                dialog.Commands.Add(new MessageDialogCommand(dialog.Close, Resources.Resources.Close, true, ""));
            }
            return dialog;
        }
    }
}
