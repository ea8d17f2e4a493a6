using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// A task whose completion is announced through property changes, so views can bind to it.
    /// </summary>
    public interface INotifyTaskCompletion<TResult> : INotifyPropertyChanged
    {
        Task<TResult> Task { get; }

        TResult Result { get; }

        TaskStatus Status { get; }

        bool IsCompleted { get; }

        bool IsNotCompleted { get; }

        bool IsSuccessfullyCompleted { get; }

        bool IsCanceled { get; }

        bool IsFaulted { get; }

        AggregateException Exception { get; }

        Exception InnerException { get; }

        string ErrorMessage { get; }
    }
}
