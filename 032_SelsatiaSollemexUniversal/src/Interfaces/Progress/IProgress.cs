/*
 * Progress state with a running flag and an integer value, reporting value changes through an
 * Action<int> event as well as ordinary property change notifications.
 */
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Interfaces.Progress
{
    public interface IProgress : INotifyPropertyChanged
    {
        event Action<int> OnValueChanged;

        bool IsRunning { get; set; }

        int Value { get; set; }
    }
}
