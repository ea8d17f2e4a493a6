using System.Collections.Generic;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     ViewModel interface to serve a ChangeLogViewModel instance
    /// </summary>
    public interface IChangeLogViewModel
    {
        #region Public Properties

        /// <summary>
        ///     ICollectionView to get sorted data
        /// </summary>
        ICollectionView View { get; }

        /// <summary>
        ///     ChangeLog item collection
        /// </summary>
        IEnumerable<IViewModel> ChangeLogs { get; }

        #endregion
    }
}
