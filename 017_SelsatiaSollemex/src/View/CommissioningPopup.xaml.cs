/*
 * Code-behind for the commissioning popup, bound to an ICommissioningPopupViewModel. The data
 * grid's progress-bar column starts at zero width and widens to 200 only while the view model
 * reports IsDownloading. Property-change notifications are handed to Dispatch.Action at normal
 * priority before any column width is touched. When the mouse leaves the grid, the main grid
 * captures and then releases the mouse, unless the pointer is directly over a context menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Helper;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaction logic for CommissioningPopup.xaml
    /// </summary>
    public partial class CommissioningPopup
    {
        #region Public Constructors

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public CommissioningPopup(ICommissioningPopupViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
            viewModel.PropertyChanged += new PropertyChangedEventHandler(ViewModelPropertyChanged);

            //Hide the Progressbar
            datagridColumnProgressbar.Width = 0;
            datagridColumnProgressbar.MinWidth = 0;
        }

        #endregion Public Constructors
        #region Private Methods

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the event args are captured. The current IsDownloading value is read when the
            // dispatched action runs, not when the event was raised.
            Dispatch.Action(() => ViewModelPropertyChangedDispatched(e), DispatcherPriority.Normal );
        }

        private void ViewModelPropertyChangedDispatched(PropertyChangedEventArgs e)
        {
            // Every other property name is ignored. The cast of DataContext throws if it has been
            // replaced by an object that does not implement ICommissioningPopupViewModel.
            if ((DataContext != null) && (e.PropertyName == "IsDownloading"))
            {
                if (!((ICommissioningPopupViewModel)DataContext).IsDownloading)
                {
                    // Hiding lowers MinWidth first and showing raises Width first, so Width never
                    // falls below MinWidth between the two assignments.
                    datagridColumnProgressbar.MinWidth = 0;
                    datagridColumnProgressbar.Width = 0;
                }
                else
                {
                    datagridColumnProgressbar.Width = 200;
                    datagridColumnProgressbar.MinWidth = 200;
                }
            }
        }

        private void DataGridCommissioningMouseLeave(object sender, MouseEventArgs e)
        {
            // Capturing and at once releasing the mouse on gridMain is skipped while the pointer
            // rests directly on a ContextMenu.
            if (!(e.MouseDevice.DirectlyOver is ContextMenu))
            {
                gridMain.CaptureMouse();
                gridMain.ReleaseMouseCapture();
            }
        }

        #endregion
    }
}
