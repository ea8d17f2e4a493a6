/*
 * Observable set of application types, with a flag saying whether they may be changed.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IObvobexApplicationObserver : INotifyPropertyChanged
    {
        bool IsChangeAble { get; }
        IEnumerable<ApplicationType> ApplicationTypes { get; set; }
    }
}
