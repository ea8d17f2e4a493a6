/*
 * Assistant step for scene configuration, whose IsNecessary flag follows whether the function
 * service holds a scene function. Attach starts watching the function collection and recomputes
 * the flag if it is false. An added scene function raises it, and opening a project resets it to
 * false and re-observes the collection. The flag is lowered only on project open, not when
 * functions are removed. IsCompleted is always true, so this step never blocks completion.
 */
using System.Linq;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Contracts.Channel;
using System.Collections.Specialized;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
  public class AssistantSceneConfigurationStep : NotifyBindableBase, IAssistantSceneConfigurationStep
  {
    #region fields

    /// <summary>
    /// A function counts as a scene only when both its URN and its channel type id match. The view
    /// model uses the same pair, so the two must be changed together.
    /// </summary>
    private const string FunctionModelUrn = "de.selsatia.schema.functions.FunctionScene";
    private const string FunctionModelChannelTypeId = "FunctionScene.Scene";

    private readonly IAssistant assistant;
    private readonly IFunctionService functionService;
    #endregion

    #region constructor, dispose
    public AssistantSceneConfigurationStep(
      IAssistant assistant,
      IFunctionService functionService, 
      IEventAggregator eventAggregator)
    {
      this.assistant = assistant;
      this.functionService = functionService;
      // The subscription is made once in the constructor, so project-open handling runs for the
      // object's whole lifetime, independent of Attach and Detach.
      eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(OnProjectOpened);
    }
    #endregion

    #region properties (IAssistantStep)
    public string Name => "SceneConfiguration";

    public string Header => Resources.Resources.AssistantStepHeaderSceneConfiguration;

    public string ViewName => AssistantNames.Views.SceneConfiguration;

    public string PurposeText => Resources.Resources.AssistantSceneConfigurationStepPurpose;

    public bool IsCompleted => true;

    public bool IsNecessary
    {
      get
      {
        return Get<bool>();
      }
      set
      {
        Set(value);
      }
    }

    public string CompletionRestrictionAdviceHeader => string.Empty;

    public string CompletionRestrictionAdvice { get; } = string.Empty;

    public string IntroductionVideoSource { get; } = "IntroductionSceneConfiguration.mp4";

    public string IntroductionTitle { get; } = Resources.Resources.AssistantIntroductionDialogTitleSceneConfiguration;

    public string IntroductionDescription { get; } =
      Resources.Resources.AssistantIntroductionDialogDescriptionSceneConfiguration;
    #endregion

    #region methods
    /// <summary>
    /// Static so NextSceneProvider can reuse the same test. Any service object that is not a
    /// function model gives false.
    /// </summary>
    public static bool IsConfigurable(IServiceObject serviceObject)
    {
      if (serviceObject is IFunctionModel functionModel)
      {
        return IsSceneFunction(functionModel);
      }
      return false;
    }

    public void Show()
    {
      assistant.Show(this);
    }

    public void Attach()
    {
      ObserveFunctions();
      // Only a false flag is recomputed, and a flag that is already true is left as is.
      if (IsNecessary == false)
      {
        SetIsNecessary();
      }
    }

    public void Detach()
    {
      // Drops the collection observers that ObserveFunctions registered, so function changes no
      // longer update the flag.
      WeakEventListenerCollection.DisposeItemsAndClear();
    }


    private static bool IsSceneFunction(IFunctionModel functionModel)
    {
      return
        functionModel.Urn.Equals(FunctionModelUrn)
        && functionModel.ChannelTypeId.Equals(FunctionModelChannelTypeId);
    }

    private bool HasSceneFunction()
    {
      // A null function collection compares unequal to true and therefore counts as having no
      // scene.
      return functionService.GetFunctions()?.Any(IsSceneFunction) == true;
    }

    private void ObserveFunctions()
    {
      // Existing listeners are cleared first so repeated calls, such as Attach followed by a
      // project open, do not stack duplicate handlers.
      WeakEventListenerCollection.DisposeItemsAndClear();
      IObservableCollection<IFunctionModel> functionModels = functionService.GetFunctions();
      new CollectionObserverFactory().Observe(functionModels)
        .OnChangeDo(OnFunctionsChanged)
        .Register(this);
    }

    private void OnFunctionsChanged(NotifyCollectionChangedEventArgs obj)
    {
      // Only newly added items are checked. Removals, or events with NewItems null, give false and
      // leave the flag unchanged.
      bool functionWasAdded = obj.NewItems?.OfType<IFunctionModel>().Any(IsSceneFunction) == true;
      if (functionWasAdded && IsNecessary == false)
      {
        SetIsNecessary();
      }
    }

    private void OnProjectOpened(OpenProjectEventArgs obj)
    {
      // The flag is reset before re-observing, so it stays false until Attach or an added scene
      // function raises it again.
      IsNecessary = false;
      ObserveFunctions();
    }

    private void SetIsNecessary()
    {
      IsNecessary = HasSceneFunction();
    }
    #endregion
  }
}
