/*
 * Dialog view model that shows a caller-supplied title and description in the
 * ShowDiagnosticPageDialog view through the injected dialog service.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels;

namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    public class ShowDiagnosticPageViewModel : DialogViewModelBase<string>, IShowDiagnosticPageViewModel
    {
        private readonly IDialogService dialogService;
        
        public ShowDiagnosticPageViewModel(IDialogService dialogService)
        {
            this.dialogService = dialogService;
            
            // Closing passes a null string result, so the dialog never returns a value of its own.
            CloseCommand = new RelayCommand(_ => Close(null), false);
            ViewName = "ShowDiagnosticPageDialog";
        }
        
        public string Title { get; set; }
        public string Description { get; set; }
        
        public ICommand CloseCommand { get; }

        /// <summary>
        /// Title and Description are plain properties without change notification, so they are
        /// assigned before the dialog is shown.
        /// </summary>
        public void ShowDialog(string title, string description)
        {
            Title = title;
            Description = description;
            
            dialogService.ShowDialog<string>(this, false);
        }
    }
}
