/*
 * Adds to the view configuration three WPF Visibility values: one for security area controls, one
 * for alarm system controls and one for visualization controls.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System.Windows;

namespace Selsatia.Sollemex.Core.Contracts.User.ViewModel
{
    public interface IUserViewConfiguration : IViewConfiguration
    {
        Visibility ShowSecurityAreas { get; }

        Visibility ShowAlarmSystemControls { get; }

        Visibility ShowVisualizationControls { get; }

    }
}
