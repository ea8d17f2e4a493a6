/*
 * Creates timer and scene setting view models, choosing the overload by the parent view model's
 * type; each overload pairs the parent with the contract model the new view model wraps.
 */
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
   public interface ITimerAndSceneSettingViewModelFactory
   {
      ITimerSettingViewModel Create(SwitchTimeSetViewModel parent, ITimerConfiguration model);

      /// <summary>
      /// Only the function timer overload takes an index alongside the model.
      /// </summary>
      ITimerSettingViewModel Create(FunctionTimerViewModel parent, ITimerConfiguration model, int index);

      ITimerSettingViewModel Create(SwitchTimeViewModel parent, ITimerConfiguration model);
      ISceneSettingViewModel Create(SceneSetViewModel parent, ISceneSetting model);
   }
}
