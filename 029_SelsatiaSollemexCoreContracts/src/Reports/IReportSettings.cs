/*
 * Holds the report-printing switches as read-write booleans, and because it extends
 * INotifyPropertyChanged a bound view can react when any of them is set.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Reports
{
   public interface IReportSettings : INotifyPropertyChanged
   {
      bool ShowPrintLogic { get; set; }
      bool ShowPrintTimer { get; set; }
      bool ShowPrintScenes { get; set; }
      bool ShowPrintAlarmSystem { get; set; }
      bool ShowPrintDcs { get; set; }
      bool ShowPrintUsers { get; set; }
      bool ShowPrintInternalDatapoints { get; set; }
      bool ShowPrintKnxDatapoints { get; set; }
      bool ShowPrintDeviceDatapoints { get; set; }
      bool ShowPrintRemoteAccess { get; set; }
      bool ShowPrintUsedDatapoints { get; set; }
      /// <summary>
      /// The EnabledPrint flags are a separate set from the ShowPrint flags, and the two do not
      /// pair one to one: for example, EnabledPrintLogicDiagramReport has no ShowPrint twin with
      /// the same suffix.
      /// </summary>
      bool EnabledPrintBuildingsAndDevicesReport { get; set; }
      bool EnabledPrintLogicDiagramReport { get; set; }
      bool EnabledPrintUsedDatapoints { get; set; }
      bool EnabledPrintScenes { get; set; }
      bool EnabledPrintTimers { get; set; }
      bool EnabledPrintAlarmSystem { get; set; }
      bool EnabledPrintDcs { get; set; }
      bool EnabledPrintUsers { get; set; }
      bool EnabledPrintRemoteAccess { get; set; }
   }
}
