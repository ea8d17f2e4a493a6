/*
 * Holds the state of one device entry in commissioning: the device, the chosen action, the last
 * download time, string parameters and copy flags. Setters raise change notifications through the
 * base class, and some values are linked: Reset or DeepReset marks the item for download, and
 * pairing is derived from the last download time.
 */
namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
  using System;
  using System.Collections.Generic;
  using Selsatia.Sollemex.ConfigurationServiceClient.Model;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Modules.Commissioning.Contracts;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

  public class CommissioningItemModel : ModelBase, ICommissioningItemModel
  {
    private IDeviceModel device;
    private CommissioningActionType commissioningAction;
    private DateTime? lastDownload;
    private Dictionary<string, string> parameters;
    private bool exportProjectFailed;
    private bool isMarkedForDownload;

    public CommissioningItemModel(IIdObject idObject) : base(idObject)
    {
      // Every item starts with an AppDataReset entry holding "False", the text form of false.
      this.parameters = new Dictionary<string, string> { { "AppDataReset", false.ToString() } };
    }

    public CommissioningItemModel(IIdObject idObject, IDeviceModel deviceModel, CommissioningActionType action = CommissioningActionType.Connect)
      : this(idObject)
    {
      this.device = deviceModel;
      // The action is set through the property, so a Reset or DeepReset passed here also sets
      // IsMarkedForDownload. The device is set on the field, so no notification is raised for it.
      this.CommissioningAction = action;
    }

    public IDeviceModel Device
    {
      get
      {
        return this.device;
      }

      set
      {
        this.device = value;
        this.RaisePropertyChanged(() => this.Device);
      }
    }

    public CommissioningActionType CommissioningAction
    {
      get
      {
        return this.commissioningAction;
      }

      set
      {
        this.commissioningAction = value;

        // Only Reset and DeepReset set the download mark. Other actions leave an existing mark in
        // place, so switching back to Connect does not clear it.
        switch (value)
        {
          case CommissioningActionType.Reset:
          case CommissioningActionType.DeepReset:
            this.IsMarkedForDownload = true;
            break;
          default:
            break;
        }

        this.RaisePropertyChanged(() => this.CommissioningAction);
      }
    }

    public bool IsPaired
    {
      get
      {
        return this.LastDownload.HasValue;
      }
    }

    public DateTime? LastDownload
    {
      get
      {
        return this.lastDownload;
      }

      set
      {
        this.lastDownload = value;
        this.RaisePropertyChanged(() => this.LastDownload);
        // Also notifies CommissioningAction, so bindings on the action re-evaluate when the
        // download time changes.
        this.RaisePropertyChanged(() => this.CommissioningAction);
      }
    }

    public Dictionary<string, string> Parameters
    {
      get
      {
        return this.parameters;
      }

      set
      {
        this.parameters = value;
        this.RaisePropertyChanged(() => this.Parameters);
      }
    }

    public bool CopyProjectToDevice { get; set; }

    public bool CopyProjectFailed
    {
      get
      {
        // A stored failure is reported only while the action is Connect. Under Reset the getter
        // returns false, and it reports true again once the action returns to Connect.
        return this.exportProjectFailed && this.CommissioningAction == CommissioningActionType.Connect;
      }

      set
      {
        this.exportProjectFailed = value;
      }
    }

    public bool IsMarkedForDownload
    {
      get
      {
        return this.isMarkedForDownload;
      }

      set
      {
        this.isMarkedForDownload = value;
        this.RaisePropertyChanged(() => this.IsMarkedForDownload);
      }
    }
  }
}
