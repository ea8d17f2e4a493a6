/*
 * Users of a function: total and accessed user counts, and a ListCollectionView of those users for
 * binding.
 */
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts.Functions;

namespace Selsatia.Sollemex.Core.Ui.User.Visualization
{
    public interface IFunctionUsersListViewModel
    {
        int AllUsersCount { get; }

        int AccessedUsersCount { get; }

        ListCollectionView FunctionUsers { get; }
    }
}
