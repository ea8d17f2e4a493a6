/*
 * Main setup window that forwards button clicks to the view model given at construction and lets
 * the user drag the window with the left mouse button.
 */
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.WPFSetup.ViewModels;

namespace Selsatia.Sollemex.WPFSetup.Views
{
    /// <summary>
    /// Interaktionslogik f? MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(MainViewModel notifyProperty)
        {
            InitializeComponent();

            this.DataContext = notifyProperty;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        /// <summary>
        /// Casts the current DataContext, so the click handlers fail if it holds anything but a
        /// MainViewModel.
        /// </summary>
        private MainViewModel ViewModel => (MainViewModel)DataContext;

        private void Next_Click(object sender, RoutedEventArgs e) => ViewModel.Next();

        private void Previous_Click(object sender, RoutedEventArgs e) => ViewModel.Previous();

        private void Confirm_Click(object sender, RoutedEventArgs e) => ViewModel.Confirm();

        private void Close_Click(object sender, RoutedEventArgs e) => ViewModel.Close();
    }
}
