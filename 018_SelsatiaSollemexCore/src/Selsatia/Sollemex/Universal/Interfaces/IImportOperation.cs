/*
 * A change-notifying operation with a settable file path, a read-only idle flag and exception, and
 * a void Execute.
 */
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IImportOperation: INotifyPropertyChanged
    {
        string FilePath { get; set; }
        bool IsIdle { get; }
        Exception Exception { get; }

        void Execute();
    }
}
