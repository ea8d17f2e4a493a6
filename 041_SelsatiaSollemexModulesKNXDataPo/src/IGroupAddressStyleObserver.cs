/*
 * Exposes a group address for styled display and editing, raises change notifications and holds a
 * settable save callback.
 */
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public interface IGroupAddressStyleObserver : INotifyPropertyChanged
    {
        string StyledValue { get; set; }

        ushort Value { get; }

        bool IsTemplate { get; set; }

        Action<object> SaveListenerAction { get; set; }
    }
}
