/*
 * Code-behind for a data point grid view. When the grid raises its deleting event, the handler
 * asks the tree item hosted as DataContext whether children may be deleted, and if so deletes
 * them. Nothing is done when the DataContext is not such an item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sollemex.GdsChannels.Common.Views;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;

namespace Sollemex.GdsChannels.Common.Views
{
    /// <summary>
    /// Interaction logic for ChannelDataPointView.xaml
    /// </summary>
    public partial class ChannelDataPointView : UserControl
    {

        public ChannelDataPointView()
        {
            InitializeComponent();           
        }

        private void OnDeleteDatapointGrid(Object sender, GridViewDeletingEventArgs e)
        {
            var hostedDataContext = this.DataContext as ITreeViewItem;

            // The event is not cancelled here, so the grid's own deletion goes ahead whether or
            // not children were deleted.
            if (hostedDataContext != null && hostedDataContext.CanDeleteChildren())
            {
                hostedDataContext.DeleteChildren();
                
            }                        
        }
    }
}
