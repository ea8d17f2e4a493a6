/*
 * Shows a title, two message lines and an optional link, and hands a clicked link to the system to
 * open.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Navigation;
using System.Diagnostics;

namespace Selsatia.Sollemex.WPFSetup.Views
{
    /// <summary>
    /// Interaktionslogik f? MessageAndExitView.xaml
    /// </summary>
    public partial class MessageAndExitView : UserControl
    {
        public MessageAndExitView(string messageText1, string hyperLink, string messageText2, string messageTitle)
        {
            InitializeComponent();
            this.InfoMessage1.Text = messageText1;
            this.InfoMessage2.Text = messageText2;
            // With a null or empty link the hyperlink keeps its markup defaults. Otherwise the
            // string must be an absolute URI, or the Uri constructor throws.
            if (!String.IsNullOrEmpty(hyperLink))
            {
                this.Hyperlink.NavigateUri = new System.Uri(hyperLink);
                this.HyperLinkVisibleName.Text = hyperLink;
            }
            this.InfoLabelMain.Content = messageTitle;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starts the absolute URI as a process so the system picks the handler, then marks the
            // event handled.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
