/*
 * Declares the view model for one data point, combining selection, drag source, property drop and
 * disposal. Default, minimum and maximum values are exposed as strings. It also exposes the
 * underlying model, its physical device and an event aggregator, together with an advanced filter
 * match and a write access check that also notifies.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDataPointViewModel : IViewModel, INotifyPropertyChanged, IDragSource, IDisposable, IPropertyDropInfo
   {
      string AutomationId { get; }

      string DisplayName { get; }

      string InputOutputName { get; }

      bool IsSelected { get; set; }

      IDragDropInfo SelectionProvider { get; set; }

      IDataPointModel Model { get; }

      IOperationFlags OperationFlags { get; }

      IPhysicalDeviceModel PhysicalDeviceModel { get; }

      IEventAggregator EventAggregatorInstance { get; }

      string DefaultValue { get; set; }

      string Max { get; }

      string Min { get; }

      string DefaultValueHintText { get; }

      string Urn { get; }

      IDataPointLocalizationViewModel DataPointLocalization { get; }

      bool DefaultValueEnabled { get; set; }

      bool MatchesAdvanced(string filterString);

      bool CheckWriteAccessAndNotify();
   }
}
