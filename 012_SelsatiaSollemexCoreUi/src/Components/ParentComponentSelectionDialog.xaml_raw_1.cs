/*
 * Code-behind for the parent selection dialog, passing its Select and Cancel clicks to the view
 * model in DataContext.
 */
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    /// <summary>
    /// Interaction logic for ParentComponentSelectionDialog
    /// </summary>
    public partial class ParentComponentSelectionDialog
    {
        public ParentComponentSelectionDialog()
        {
            InitializeComponent();

            // Borrows the main window's icon, which stays null when there is no main window.
            Icon = Application.Current.MainWindow?.Icon;
        }

        /// <summary>
        /// Both handlers cast DataContext, so it must implement IParentComponentSelectionViewModel.
        /// </summary>
        private void OnSelectClick(object sender, RoutedEventArgs e)
        {
            ((IParentComponentSelectionViewModel)DataContext).SelectComponent();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            ((IParentComponentSelectionViewModel)DataContext).CloseDialog();
        }
    }
}
