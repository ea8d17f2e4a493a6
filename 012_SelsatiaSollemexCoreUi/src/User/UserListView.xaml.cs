/*
 * A WPF user list control whose data context is the given view model incarnator wrapped twice,
 * first by a select-item decorator and then by a focus-element decorator. It registers with the
 * control resetter and gives UserListBox keyboard focus once loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;

namespace Selsatia.Sollemex.Core.Ui.User
{
	public partial class UserListView : UserControl
	{
		public UserListView(IViewModelIncarnator<IUserListViewModel> dataContext, IControlResetter controlresetter, 
			Func<IViewModelIncarnator<IUserListViewModel>, SelectItemViewModelIncarnatorDecorator<IUserListViewModel>> createSelectItemDecorator,
			Func<IViewModelIncarnator<IUserListViewModel>, FocusElementIncarnatorDecorator<IUserListViewModel>> createFocusElementDecorator)
		{
			// The cast turns the decorator back into the incarnator interface so it can be wrapped
			// again.
			var dataContextDecorated = (IViewModelIncarnator<IUserListViewModel>)createSelectItemDecorator(dataContext);
			dataContextDecorated = (IViewModelIncarnator<IUserListViewModel>)createFocusElementDecorator(dataContextDecorated);
			// The focus-element decorator is outermost and is set before InitializeComponent.
			DataContext = dataContextDecorated;
			controlresetter.AddUnreachableControl(this);
			InitializeComponent();
		}

		private void UserControl_OnLoaded(object sender, RoutedEventArgs e)
		{
			UserListBox.Focus();
		}
	}
}
