namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.ViewModel;
using System.Collections.Generic;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

/// <summary>
///   Ein ViewModel für die View, welche einen Dialog anzeigt um Geräte im Netzwerk zu suchen.
///   Das Ergebnis wird als Zeichenkette (Textausgabe) in die DialogResult-Property übergeben.
/// </summary>
public interface IIntercomDeviceListViewModel : IDialogViewModel<string>
{
    /// <summary>
    ///   Die Liste der Geräte, die im Netzwerk gefunden wurden, als ViewModels.
    /// </summary>
    IEnumerable<IIntercomDeviceViewModel> Devices { get; }

    /// <summary>
    /// Gibt an, ob die Einrichtung erfolgreich war.
    /// </summary>
    bool SetupSuccess { get; }

    /// <summary>
    /// Gibt an, ob die Einrichtung fehlgeschlagen ist.
    /// </summary>
    bool SetupFailure { get; }

    /// <summary>
    /// Tooltip für den Einrichtungs-Button.
    /// </summary>
    string SetupIntercomToolTip { get; }

    /// <summary>
    /// Command, das als Alternative zu <see cref="CloseDialog"/> das Gerät beim Schließen des Fensters einrichtet.
    /// </summary>
    ICommand SetupIntercom { get; }

    /// <summary>
    ///   Command, um den Dialog zu schließen.
    /// </summary>
    ICommand CloseDialog { get; }
}
