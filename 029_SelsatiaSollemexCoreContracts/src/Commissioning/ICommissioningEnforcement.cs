/*
 * Reports whether commissioning enforcement is active, with property change notifications.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface ICommissioningEnforcement : INotifyPropertyChanged
    {
        bool Active { get; }
    }
}
