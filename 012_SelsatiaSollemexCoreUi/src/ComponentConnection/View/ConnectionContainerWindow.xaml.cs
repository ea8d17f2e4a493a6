/*
 * Window shell that shows an injected connection container view; the view goes into the content
 * control only at run time, so the designer shows the window without it.
 */
using Selsatia.Sollemex.CustomControls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.View
{
    public partial class ConnectionContainerWindow : SelsatiaWindow
    {
        public ConnectionContainerWindow(ConnectionContainerView view)
        {
            InitializeComponent();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.contentControlConnectionContainerView.Content = view;
            }
        }
    }
}
