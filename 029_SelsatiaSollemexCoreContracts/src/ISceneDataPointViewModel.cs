/*
 * Bindable view of one data point in a scene, with its name, tooltip, model, typed value editor
 * and stored value reference. It also offers save and reset commands and a localization view
 * model.
 */
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Functions;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ISceneDataPointViewModel : INotifyPropertyChanged
    {
        string DataPointName { get; }
        IDataPointModel DataPointModel { get; }
        string Tooltip { get; }
        ITypedRepresentationViewModel Value { get; }
        IDataPointReferenceWithValue DataPointValueModel { get; }

        ICommand SaveCommand { get; }
        ICommand ResetCommand { get; }

        IDataPointLocalizationViewModel DataPointLocalization { get; }
    }
}
