/*
 * Dialog that disables the main window while it is shown and re-enables it when closing. It can
 * also start a new instance of the running executable before closing itself.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel;
using System.Reflection;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Sollemex.LegacyModule.Common.View
{
	public partial class UnhandledExceptionDialog
	{

		public UnhandledExceptionDialog()
		{
			InitializeComponent();
			// Reuses the main window's icon, so Application.Current.MainWindow must exist when
			// this dialog is constructed.
			Icon = Application.Current.MainWindow.Icon;
			
		}

		public void UnhandledExceptionDialogOnContentRendered(object sender, EventArgs e)
		{
            Application.Current.MainWindow.IsEnabled = false;
		}

	  private void WindowUnhandledExceptionClosing(object sender, CancelEventArgs e)
		{
            Application.Current.MainWindow.IsEnabled = true;
		}

		private void NewStartOnClick(object sender, RoutedEventArgs e)
		{
			StartNewSollemex();
			Close();
		}

		private void StartNewSollemex()
		{
			Process p = new Process();
            p.StartInfo = new ProcessStartInfo(Assembly.GetEntryAssembly().ManifestModule.FullyQualifiedName)
                    { WindowStyle = ProcessWindowStyle.Normal };
			p.Start();
		}
	}
}
