using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using log4net;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels
{
    /// <summary>
    /// Quick-navigation tile that opens the diagnostic page of the first paired SyriTro device in
    /// the default browser.
    /// </summary>
    public interface ISyriTroDiagPageTileViewModel
    {
        string ItemKey { get; }
        bool NavigationlessItem { get; }
        string MenuOpenString { get; }
        string Loading { get; }
        bool IsEnabled { get; }
        ICommand OpenCommand { get; }
        event PropertyChangedEventHandler PropertyChanged;
        bool IsFinished { get; }
        string TileName { get; }
        string TileDescription { get; }
        int SortIndex { get; }
        string IconResourceKey { get; }
    }
}
