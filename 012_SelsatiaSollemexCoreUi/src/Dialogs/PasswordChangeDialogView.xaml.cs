/*
 * After the window's content has first been rendered, finds the first PasswordBoxDecorator in its
 * visual tree and queues focus and select-all on the PasswordBox it wraps, so typing replaces any
 * existing text.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    /// <summary>
    /// Interaktionslogik für PasswordChangeDialogView.xaml
    /// </summary>
    public partial class PasswordChangeDialogView : SelsatiaWindow
    {
        public PasswordChangeDialogView()
        {
            InitializeComponent();
        }

        private void PasswordEnterDialogView_OnContentRendered(object sender, System.EventArgs e)
        {
            // If no decorator is found, or its child is not a PasswordBox, the handler does
            // nothing.
            var decorator = this.GetVisualChildren<PasswordBoxDecorator>().FirstOrDefault();
            var passwordBox = decorator?.Child as PasswordBox;
            if (passwordBox != null)
            {
                // At Background priority both calls run after pending layout and render work, and
                // focus is queued first so SelectAll acts on the focused box.
                Dispatch.Action(() => passwordBox.Focus(), DispatcherPriority.Background, true);
                Dispatch.Action(() => passwordBox.SelectAll(), DispatcherPriority.Background, true);
            }
        }
    }
}
