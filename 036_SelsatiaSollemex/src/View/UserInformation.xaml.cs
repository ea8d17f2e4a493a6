/*
 * Information window that uses the main window's icon and keeps the main window disabled from its
 * first render until it closes.
 */
using JetBrains.Annotations;
using System;
using System.Windows;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.ViewModel;
using System.Windows.Controls;
using Prism.Mvvm;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaktionslogik für UserInformation.xaml
    /// </summary>
    [UsedImplicitly]
    public partial class UserInformation
    {
        public UserInformation()
        {
            InitializeComponent();
            // Requires Application.Current.MainWindow to be set already, or this line throws.
            Icon = Application.Current.MainWindow.Icon;
        }
        
        public void UserInformationOnContentRendered(object sender, EventArgs e)
        {
            Application.Current.MainWindow.IsEnabled = false;

        }

        public void UserInformationOnClosed(object sender, EventArgs e)
        {
            // Counterpart to the content-rendered handler; without it the main window would stay
            // disabled after this window closes.
            Application.Current.MainWindow.IsEnabled = true;
        }
    }
}
