/*
 * Tab view model contract: a title, an active flag, a settable header icon, and weak-event
 * listening.
 */
using System.Windows;
using System.Windows.Media;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    public interface IProjectScopeTabViewModel : IWeakEventListener
    {
        string Title { get; }
        bool IsActive { get; }
        DrawingBrush HeaderIcon { get; set; }
    }
}
