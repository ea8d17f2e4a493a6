/*
 * View model for the cancel dialog. It exposes a header and a message for binding, and a command
 * that closes the dialog through the injected view controller. Both property setters raise
 * PropertyChanged so the bound view refreshes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui
{
    public class DefaultCancelDialogViewModel : IDefaultCancelDialogViewModel, INotifyPropertyChanged
    {
        #region private fields

        private readonly IViewController viewController;
        private object message = string.Empty;
        private string headerText = string.Empty;

        #endregion

        public DefaultCancelDialogViewModel(IViewController viewController)
        {
            this.viewController = viewController;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each read builds a new command. The command ignores its parameter and always calls
        /// CloseView.
        /// </summary>
        public ICommand CancelCommand => new RelayCommand(_ => CloseView());

        /// <summary>
        /// Typed as object, so the bound content is not limited to text.
        /// </summary>
        public object Message
        {
            get { return message;  }
            // Raises the event on every set, even when the value is unchanged.
            set { message = value;
                  NotifyPropertyChanged(); }
        }

        public string HeaderText
        {
            get { return headerText;  }
            set { headerText = value;
                  NotifyPropertyChanged(); }
        }

        private void CloseView()
        {
            viewController.CloseDefaultCancelDialog();
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters need not pass it.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
