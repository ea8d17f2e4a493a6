using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Collections;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.ChangeLog
{
    /// <summary>
    /// Represents the data model of version control feature
    /// </summary>
    public interface IChangeLogViewModel
    {
        /// <summary>
        /// Observable collection of the change log items
        /// </summary>
        ICollectionView View { get; }
         
        /// <summary>
        /// Change log entries as generic view models, next to the filtered View.
        /// </summary>
        IEnumerable<IViewModel> ChangeLogs { get; }

        /// <summary>
        /// Opens the extended history view.
        /// </summary>
        void OpenExtendedHistory();
    }
}
