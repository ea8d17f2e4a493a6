/*
 * A read-only view of a user group: name, role, model and checked state, with data error and
 * property change notification.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.User.Model;

namespace Selsatia.Sollemex.Core.Contracts.User.ViewModel
{
	public interface IUserGroupViewModel : IViewModel, INotifyDataErrorInfo, INotifyPropertyChanged
	{
		string Name { get; }
		UserRole Role { get; }
		IUserGroupModel Model { get; }
		bool IsChecked { get; }
	}
}
