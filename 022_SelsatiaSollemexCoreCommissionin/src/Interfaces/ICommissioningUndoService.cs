/*
 * Disposable internal service with three parameterless operations on commissioning undo entries:
 * undo the changes, remove the entries, or clear them in the middle of commissioning.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICommissioningUndoService : IDisposable
    {
        void UndoCommissioningChanges();
        void RemoveCommissioningUndoEntries();
        void ClearEntriesMidCommissioning();
    }
}
