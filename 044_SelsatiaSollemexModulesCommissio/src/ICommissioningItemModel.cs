/*
 * Contract for one commissioning entry that ties a device to a chosen action, its pairing state,
 * key-value parameters, last download time and project-copy flags, on top of
 * IObservableServiceObject.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;
using IObservableServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IObservableServiceObject;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
  public interface ICommissioningItemModel : IObservableServiceObject
  {
    IDeviceModel Device { get; set; }

    CommissioningActionType CommissioningAction { get; set; }

    /// <summary>
    /// Read-only here, unlike its neighbours, so only an implementation decides its value.
    /// </summary>
    bool IsPaired { get; }
    /// <summary>
    /// Nullable, so a missing value can stand for no recorded download.
    /// </summary>
    DateTime? LastDownload { get; set; }
    Dictionary<string, string> Parameters { get; set; }
    bool CopyProjectToDevice { get; set; }
    bool CopyProjectFailed { get; set; }

    bool IsMarkedForDownload { get; set; }
  }
}
