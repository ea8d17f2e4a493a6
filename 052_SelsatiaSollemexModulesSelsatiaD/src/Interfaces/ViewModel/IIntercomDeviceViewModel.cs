namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.ViewModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.Core.Contracts.Device;

/// <summary>
///   Ein ViewModel, um das Intercom in einem speziellen Netzwerk darzustellen.
/// </summary>
public interface IIntercomDeviceViewModel : INotifyPropertyChanged
{
    /// <summary>
    ///   Das Geräte-Modell. Intern genutzt, um bei der Einrichtung an das eigentlich Gerät zu gelangen.
    /// </summary>
    IPhysicalDeviceModel Model { get; }

    /// <summary>
    ///   Der Name des Gerätes.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///   Der Tooltip für den Namen, also die Adressierung im Netzwerk.
    /// </summary>
    string NameToolTip { get; }

    /// <summary>
    ///   Die Beschreibung, i.d.R. der Gerätetyp.
    /// </summary>
    string Description { get; }

    /// <summary>
    ///   Gibt an, ob das Gerät in einem Projekt verwendet werden kann. Für den Intercom-Dialog auf der
    ///   Ansicht der Einstellungen immer so.
    /// </summary>
    bool IsOperable { get; }

    /// <summary>
    ///   Gibt das Icon für den Status an.
    /// </summary>
    DrawingBrush StatusIcon { get; }

    /// <summary>
    /// Steuert die Freigabe des Unlocking-Buttons.
    /// </summary>
    bool ShowUnlock { get; }

    /// <summary>
    /// Command, das das Intercom unlocked.
    /// </summary>
    ICommand UnlockDevice { get; }

    /// <summary>
    /// Das Ergebnis der letzten Operation in Bezug auf die Einrichtung.
    /// </summary>
    IDeviceOperationResult OperationResult { get; set; }
}
