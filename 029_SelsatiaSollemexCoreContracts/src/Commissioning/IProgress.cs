/*
 * Reports a numeric progress value with property change notifications.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IProgress : INotifyPropertyChanged
    {
        double Progress { get; }
    }
}
