/*
 * A tree item view model over one scene setting. It is disposable, so whoever creates it should
 * dispose it once it is no longer shown.
 */
using System;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Universal.Items;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

public interface ISceneSettingViewModel : IFunctionalItemViewModel, ITreeViewItem, IDisposable
{
    ISceneSetting Model { get; }
}
