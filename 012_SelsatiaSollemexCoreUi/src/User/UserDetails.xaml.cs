/*
 * A WPF user control that can be built with or without a control resetter, registering itself with
 * one when given. Disposing it disposes CredentialHintBrowser, an element named in its markup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.User
{
	public partial class UserDetails : UserControl, IDisposable
	{
		public UserDetails()
		{
			InitializeComponent();
		}

		public UserDetails(IControlResetter controlresetter)
		{
			// Registration happens before the markup is loaded.
			controlresetter.AddUnreachableControl(this);
			InitializeComponent();
		}

		public void Dispose()
		{
			CredentialHintBrowser.Dispose();
		}
	}
}
