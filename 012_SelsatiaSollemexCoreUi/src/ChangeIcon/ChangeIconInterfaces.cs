/*
 * Contracts for changing an element's icon: a content view model offers visualization elements, a
 * selected icon and an apply command, a provider holds and reports the current context, and a
 * factory creates content and control view models.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeIcon;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.ChangeIcon
{
    public interface IChangeIconContentViewModel : INotifyPropertyChanged
    {
        ICollection<IVisualizationElement> VisualizationElements { get; }

        IVisualizationElement SelectedIcon { get; set; }

        ICommand UpdateSelectedElement { get; }
    }

    public interface IChangeIconContextProvider : INotifyPropertyChanged
    {
        IChangeIconContext CurrentContext { get; }

        void SetContext(IChangeIconContext context);
    }

    public interface IChangeIconControlFactory
    {
        IChangeIconContent CreateChangeIconContent();

        IChangeIconControlViewModel CreateChangeIconViewModel(IVisualizationElementHostModel model);
    }
}
