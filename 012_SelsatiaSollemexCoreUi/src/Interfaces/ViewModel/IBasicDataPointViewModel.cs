/*
 * Contract for a view model over one data point that raises change notifications. It exposes the
 * point's name, type, tooltip and model, a value editor, a read-only display value and an editable
 * value. Save stores a given value.
 */
using System.ComponentModel;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Annotations;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface IBasicDataPointViewModel : INotifyPropertyChanged
    {
        string DataPointName { get; }

        IValueEditor ValueHolder { get; }

        string DataPointType { get; }

        object ReadOnlyDisplayValue { get; }

        object EditValue { get; set; }

        IDataPointModel Model { get; }

        string Tooltip { get; }

        void Save(object value);
    }
}
