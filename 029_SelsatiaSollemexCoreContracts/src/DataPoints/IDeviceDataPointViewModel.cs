/*
 * Extends the data point view model with its parent channel and parent name, system settings, a
 * save command and parent identifiers. It also carries a display channel name and a settable sort
 * index. The read and write group addresses are exposed as styled strings.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDeviceDataPointViewModel : IDataPointViewModel, IDragDropInfo
   {
      IChannelModel ParentChannel { get; }

      string ParentName { get; set; }

      IKnxSystemSettingsModel SystemSettings { get; set; }

      ICommand SaveCommand { get; }

      IEnumerable<IIdObject> ParentIDs { get; }

      string DisplayChannelName { get; set; }

      ISmartIndex SortIndex { get; set; }

      string ReadGroupAddressStyledValue { get; }

      string WriteGroupAddressStyledValue { get; }
   }
}
