using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// Factory interface to create a <see cref="IGroupAddressStyleObserver"/> object
    /// </summary>
    public interface IGroupAddressStyleObserverFactory
    {
        /// <summary>
        /// Creates a specific instance.
        /// </summary>
        /// 
        /// <returns>
        /// A <see cref="IGroupAddressStyleObserver" />.
        /// </returns>
        IGroupAddressStyleObserver Create(Expression<Func<object>> getValue, Action<ushort> setValue, INotifyPropertyChanged publsher);
    }
}
