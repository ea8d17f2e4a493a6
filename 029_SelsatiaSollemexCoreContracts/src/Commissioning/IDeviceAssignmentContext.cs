/*
 * Disposable context around device assignment, queried through IsInAssignment.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IDeviceAssignmentContext: IDisposable
    {
        void Create();
        new void Dispose();
        bool IsInAssignment();
    }
}
