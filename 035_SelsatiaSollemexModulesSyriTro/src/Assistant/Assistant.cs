using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
  internal class Assistant : NotifyBindableBase, IAssistant
  {
    private readonly Lazy<IDictionary<int, IAssistantStep>> indexedSteps;
    private readonly IAssistantStepLoader stepLoader;
    private readonly IEventAggregator eventAggregator;
    private readonly ShowAssistantStepEvent showAssistantEvent;
    private readonly IAssistantDialog assistantDialog;
    private readonly IAssistantSwitchService assistantSwitchService;
    private readonly List<IAssistantStep> possibleNextSteps = new List<IAssistantStep>();
    private readonly IWeakEventListenerHost nextStepPropertyObservers = new WeakEventListenerHost();
    private readonly IIntroductionDialog introductionDialog;

    public Assistant(IAssistantFactory factory,
                     IAssistantStepLoader stepLoader,
                     IEventAggregator eventAggregator,
                     IAssistantDialog assistantDialog,
                     IAssistantSwitchService assistantSwitchService,
                     IAssistantLocalizedPathProvider localizationService,
                     IIntroductionDialog introductionDialog)
    {
      this.stepLoader = stepLoader;
      this.eventAggregator = eventAggregator;
      this.assistantDialog = assistantDialog;
      this.assistantSwitchService = assistantSwitchService;
      this.introductionDialog = introductionDialog;
      // Steps are created lazily on first access, and their order from the factory defines each
      // step's index.
      indexedSteps = new Lazy<IDictionary<int, IAssistantStep>>(() => CreateIndexedStepDictionary(factory));
      this.showAssistantEvent = this.eventAggregator.GetEvent<ShowAssistantStepEvent>();
    }

    #region IAssistant ...

    public IEnumerable<IAssistantStep> Steps => indexedSteps.Value.Values;

    public bool ComponentsStepActive => (CurrentStep as IComponentAware)?.ShowComponents == true;

    public IAssistantStep NextStep
    {
      get => Get<IAssistantStep>();
      set => Set(value);
    }

    public IAssistantStep CurrentStep { get; private set; }

    /// <summary>
    /// Throws while no step has been shown yet, since CurrentStep starts as null.
    /// </summary>
    public string CurrentStepIdentifier => CurrentStep.Name;

    public string NextStepPurposeText
    {
      get => NextStep?.PurposeText ?? Resources.Resources.AssistantQuit;
    }

    public void ShowNextStep()
    {
      if (IsFinalStep())
      {
        ShowCompletionOrEndAssistant();
        return;
      }
      // NextStep is non-null here because a null NextStep means the final step was reached.
      NextStep.Show();
    }

    public bool Show(IAssistantStep target, bool forceSkipVideo = false)
    {
      // Moving forward requires the current step to be completed, while going back or reselecting
      // the current step is always allowed; no current step counts as completed.
      if (CurrentStepIsCompleted() || TargetStepIndexSmaller(target))
      {
        // Only forward moves consult the step's leave dialog; the user can cancel and stay.
        if (CurrentStepCanProceed(target, CurrentStep))
        {
          SetStep(target);
          stepLoader.Show(target.ViewName);
          RaiseShowStepEvent(target);
          if (!forceSkipVideo)
          {
            // The introduction is shown last, after the view is loaded and the show event
            // published.
            introductionDialog.Show(target, false);
          }
          return true;
        }
      }
      else
      {
        ShowCompletionRequiredDialog(CurrentStep);
      }
      return false;
    }

    private bool CurrentStepCanProceed(IAssistantStep targetStep, IAssistantStep step)
    {
      if (!TargetStepIndexSmaller(targetStep))
      {
        if (step is IConfigurationHint hint)
        {
          return hint.ShowCanLeaveDialog().Leave;
        }
      }
      return true;
    }

    #endregion

    private bool IsFinalStep()
    {
      return NextStep == null;
    }

    private bool TargetStepIndexSmaller(IAssistantStep target)
    {
      // Uses less-or-equal, so targeting the current step itself counts as going back.
      return Steps.IndexOf(target) <= Steps.IndexOf(CurrentStep);
    }

    private void ShowCompletionRequiredDialog(IAssistantStep currentStep)
    {
      assistantDialog.Show(currentStep.CompletionRestrictionAdviceHeader, currentStep.CompletionRestrictionAdvice, true);
    }

    private void ShowCompletionOrEndAssistant()
    {
      if (CurrentStepIsCompleted())
      {
        ShowCommissioningIntroduction();
        assistantSwitchService.CloseAssistant();
        ShowCommissioningFlyingHint();
        return;
      }
      ShowCompletionRequiredDialog(CurrentStep);
    }

    private void ShowCommissioningIntroduction()
    {
      introductionDialog.ShowFinalHint();
    }

    private void ShowCommissioningFlyingHint()
    {
      eventAggregator.GetEvent<Core.Contracts.Commissioning.ShowCommissioningButtonHintEvent>().Publish();
    }

    private bool CurrentStepIsCompleted()
    {
      return CurrentStep?.IsCompleted ?? true;
    }

    private void RaiseShowStepEvent(IAssistantStep step)
    {
      showAssistantEvent?.Publish(step);
    }

    private void SetStep(IAssistantStep step)
    {
      CurrentStep = step;
      // Old observers are disposed before new ones are registered, so stale steps no longer update
      // NextStep.
      ClearPossibleNextSteps();
      // Every step scanned from here to the first necessary one is observed, since any of them
      // becoming necessary changes which step comes next.
      NextStep = GetAvailableNextStep(CurrentStep, true);
      RegisterForNextStepChanges();
    }

    private void RegisterForNextStepChanges()
    {
      foreach (var possibleNextStep in possibleNextSteps)
      {
        PropertyObserverFactory.CreateStatic(possibleNextStep, () => possibleNextStep.IsNecessary,
                                             OnNextStepsUpdated).Register(nextStepPropertyObservers);
      }
    }

    private void ClearPossibleNextSteps()
    {
      nextStepPropertyObservers.WeakEventListenerCollection.DisposeItemsAndClear();
      possibleNextSteps.Clear();
    }

    private void OnNextStepsUpdated(IAssistantStep step)
    {
      // Recomputes without adding steps so the observed set stays unchanged during the
      // notification.
      var availableNextStep = GetAvailableNextStep(CurrentStep, false);
      if (NextStep != availableNextStep)
      {
        NextStep = availableNextStep;
        RaisePropertyChanged(nameof(NextStepPurposeText));
      }
    }

    private IAssistantStep GetAvailableNextStep(IAssistantStep currentStep, bool addSteps)
    {
      var nextId = GetIndexOfStep(currentStep) + 1;

      // Reaching the end yields null, which marks the current step as final; a current step not in
      // the list gives index -1 and so starts the scan at step 0.
      if (nextId == indexedSteps.Value.Count)
      {
        return null;
      }

      var nextStep = indexedSteps.Value[nextId];

      if (addSteps)
      {
        possibleNextSteps.Add(nextStep);
      }

      if (nextStep.IsNecessary)
      {
        return nextStep;
      }

      // Unnecessary steps are skipped recursively until a necessary step or the end is found.
      return GetAvailableNextStep(nextStep, addSteps);
    }

    private int GetIndexOfStep(IAssistantStep step)
    {
      return indexedSteps.Value.Values.IndexOf(step);
    }

    private Dictionary<int, IAssistantStep> CreateIndexedStepDictionary(IAssistantFactory factory)
    {
      return GetSteps(factory).Select((step, index) => new KeyValuePair<int, IAssistantStep>(index, step)).ToDictionary(keyValuePair => keyValuePair.Key, keyValuePair => keyValuePair.Value);
    }

    private IEnumerable<IAssistantStep> GetSteps(IAssistantFactory factory)
    {
      return factory.Create().ToArray();
    }
  }
}
