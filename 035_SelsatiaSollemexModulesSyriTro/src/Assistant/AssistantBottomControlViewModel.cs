/*
 * Backs the assistant's bottom bar with a toggle command that switches the assistant on or off, a
 * command that opens the introduction video for the current step, and flags the view reads.
 * IsAssistantRunning is kept in step with IObvobexMode.AssistantRunning by a property observer
 * registered in the constructor, so the view follows the mode whoever changes it. Switching goes
 * through IAssistantSwitchService, and the command never sets the mode itself, so
 * IsAssistantRunning only changes when the mode's AssistantRunning changes. IsSyriTroEnabled is
 * read from the currently opened project each time it is evaluated.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    internal class AssistantBottomControlViewModel : NotifyBindableBase, IAssistantBottomControlViewModel
    {
        [NotNull]
        private readonly IAssistantSwitchService assistantSwitchService;

        [NotNull]
        private readonly ICurrentProjectProvider currentProjectProvider;

        [NotNull]
        private readonly IObvobexMode obvobexMode;

        [NotNull]
        private readonly IMouseCursorFactory mouseCursorFactory;

        [NotNull]
        private readonly IAssistant assistant;

        [NotNull]
        private readonly IIntroductionDialog introductionDialog;

        public AssistantBottomControlViewModel(
            IAssistantSwitchService assistantSwitchService,
            ICurrentProjectProvider currentProjectProvider,
            IObvobexMode obvobexMode,
            IMouseCursorFactory mouseCursorFactory,
            IAssistant assistant,
            IIntroductionDialog introductionDialog)
        {
            this.assistantSwitchService = assistantSwitchService;
            this.currentProjectProvider = currentProjectProvider;
            this.obvobexMode = obvobexMode;
            this.mouseCursorFactory = mouseCursorFactory;
            this.assistant = assistant;
            this.introductionDialog = introductionDialog;
            // The command parameter carries the requested on/off state; see EnableAssistant for
            // how it is compared with the mode.
            this.EnableAssistantCommand = new RelayCommand(this.EnableAssistant);
            // The parameter is ignored; the dialog opens for whatever step the assistant currently
            // reports.
            this.ShowHelpVideoDialogCommand = new RelayCommand(_ => this.ShowHelpVideoDialog());

            // Mirrors IObvobexMode.AssistantRunning into IsAssistantRunning; the trailing true also
            // runs the handler once at construction so the initial state is shown.
            PropertyObserverFactory.CreateStatic(this.obvobexMode, nameof(IObvobexMode.AssistantRunning), _ =>
            {
                this.IsAssistantRunning = this.obvobexMode.AssistantRunning;
            }, true).Register(this);
        }

        public ICommand EnableAssistantCommand { get; }

        public ICommand ShowHelpVideoDialogCommand { get; }

        // Check for SELSATIA Tool is enabled
        public bool IsSyriTroEnabled => this.currentProjectProvider.GetCurrentOpenedProject().SyriTro;

        /// <summary>
        /// The value lives in the base class's storage under this name, and within this class it is
        /// written only by the mode observer in the constructor.
        /// </summary>
        public bool IsAssistantRunning
        {
            get => this.Get<bool>(nameof(this.IsAssistantRunning));
            set => this.Set(value, nameof(this.IsAssistantRunning));
        }

        /// <summary>
        /// Compares the requested state in obj with the mode's actual AssistantRunning and calls
        /// the switch service only when they differ: obj false while running deactivates, obj true
        /// while stopped activates, and obj true while already running does nothing. A non-bool
        /// obj, including null, switches nothing.
        /// </summary>
        private void EnableAssistant([CanBeNull] object obj)
        {
            // The wait cursor handle is disposed when the block ends, even if the switch service
            // throws.
            using (this.mouseCursorFactory.Create(Cursors.Wait))
            {
                if (obj is bool isAssistantRunning)
                {
                    if (!isAssistantRunning && this.obvobexMode.AssistantRunning)
                    {
                        this.assistantSwitchService.DeactivateAssistant();
                    }
                    else if (isAssistantRunning && !this.obvobexMode.AssistantRunning)
                    {
                        this.assistantSwitchService.ActivateAssistant();
                    }
                }

                // Raised in every case, including when nothing switched, so a toggle bound to
                // IsAssistantRunning re-reads the stored value instead of keeping the state the
                // user clicked.
                this.RaisePropertyChanged(nameof(this.IsAssistantRunning));
            }
        }

        private void ShowHelpVideoDialog()
        {
            this.introductionDialog.Show(this.assistant.CurrentStep);
        }
    }
}
