/*
 * Lists users for selection through a ListCollectionView and an observable collection, with add
 * and delete actions, matching Can checks and SelectDefault. It can be attached and detached.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Interfaces;
using System.Windows.Data;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.User.ViewModel
{
	public interface IUserListViewModel : ISelectable, IDetachable, IAttachable
	{
		IUserViewModel SelectedItem { get; set; }
		ListCollectionView UsersCollectionView { get; }

		IObservableCollection<IUserViewModel> Users { get; }

		void AddUser();
		void DeleteUser();

		bool CanDeleteUser();
		bool CanAddUser();

		void SelectDefault();
	}
}
