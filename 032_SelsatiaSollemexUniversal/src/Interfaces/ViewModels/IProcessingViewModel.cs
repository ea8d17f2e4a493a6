/*
 * Describes a processing screen: a view name, header text, indicator text and the UserControl
 * shown as its content.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
    public interface IProcessingViewModel
    {
        string ViewName { get; }
        string HeaderText { get; }
        string ProcessIndicatorText { get; }
        UserControl ViewContent { get; }
    }
}
