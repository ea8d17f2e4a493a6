/*
 * Holds view configuration flags for which tabs and details are shown, a settable tag list, an
 * observable set of systems and the applications. ContainsSystem checks membership for one system
 * type, and changes raise property notifications.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System.Collections.Generic;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   /// <summary>
   /// Indicates the state whether the BuildingAndProducts View opens in filter-mode or not.
   /// </summary>
   public interface IBuildingAndDevicesViewConfiguration : INotifyPropertyChanged, IViewConfiguration
   {
      bool ShowFunctionsTab { get; }

      bool ShowSecurityAreas { get; }

      bool ShowDcsLines { get; }

      bool ShowHardwareId { get; }

      IEnumerable<string> TagList { get; set; }

      IObservableCollection<SystemTypeEnum> Systems { get; }

      IEnumerable<ApplicationType> Applications { get; }

      bool ContainsSystem(SystemTypeEnum systemType);
   }
}
