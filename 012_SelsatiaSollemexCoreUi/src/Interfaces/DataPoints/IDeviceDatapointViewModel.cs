/*
 * Contract for a view model around one device data point, combining data point display with
 * drag-and-drop, property change notification and disposal. It exposes the underlying model, its
 * parent channel and parent ids, editable names and system settings, a save command and a settable
 * sort index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Commands;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
    public interface IDeviceDataPointViewModel : IDataPointViewModel, IViewModel, INotifyPropertyChanged, IDragSource, IDisposable, IPropertyDropInfo, IDragDropInfo
    {
        IDeviceDataPointModel DataPointModel { get; }

        IChannelModel ParentChannel { get; }

        string ParentName { get; set; }

        IKnxSystemSettingsModel SystemSettings { get; set; }

        ICommand SaveCommand { get; }

        IEnumerable<IIdObject> ParentIDs { get; }

        string DisplayChannelName { get; set; }

        ISmartIndex SortIndex { get; set; }
    }
}
