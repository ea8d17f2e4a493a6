/*
 * View model for the detach dialog. The dialog is shown unless a persisted setting suppresses it,
 * and the user's do-not-show-again choice is stored afterwards.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.ViewModels
{
    public class DualTecDetachDialogViewModel : DialogViewModelBase<string>, IDualTecDetachDialogViewModel
    {
        /// <summary>
        /// Key of the persisted setting that ShowIfNecessary reads before showing and writes after
        /// closing.
        /// </summary>
        public const string DoNotShowDualTecDetachDialogSetting = "DoNotShowDualTecDetachDialog";
        private readonly IDialogService dialogService;
        private readonly IViewSettingsRepository viewSettingsRepository;

        public DualTecDetachDialogViewModel(IDialogService dialogService, IViewSettingsRepository viewSettingsRepository)
        {
            this.dialogService = dialogService;
            ViewName = "DualTecDetachDialog";
            this.viewSettingsRepository = viewSettingsRepository;
            // Closes the dialog with the result "finished" and ignores the command parameter.
            CloseCommand = new RelayCommand(_ => { Close("finished"); });
        }

        public ICommand CloseCommand { get; }

        public bool DoNotShowAgain
        {
            get => Get<bool>();
            set => Set(value);
        }


        public async Task ShowIfNecessary()
        {
            // Reloads the stored value on every call, so the checkbox starts from the persisted
            // state.
            DoNotShowAgain = viewSettingsRepository.GetWithPersistence<bool>(DoNotShowDualTecDetachDialogSetting);
           
            if (!DoNotShowAgain)
            {
                // Waits until the dialog closes. Meanwhile the view can change DoNotShowAgain
                // through binding. Because of ConfigureAwait(false), the code after this may run
                // off the UI context.
                await dialogService.ShowDialogAsync(this).ConfigureAwait(false);

                // Writes only when the user changed the value, so an unchanged choice causes no
                // write to persistence.
                if (DoNotShowAgain != viewSettingsRepository.GetWithPersistence<bool>(DoNotShowDualTecDetachDialogSetting))
                {
                    viewSettingsRepository.SetWithPersistence(DoNotShowDualTecDetachDialogSetting, DoNotShowAgain);
                }
            }
        }
    }
}
