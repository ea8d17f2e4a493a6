namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant;

using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

/// <summary>
/// The view model for the navigation to the next assistant step.
/// </summary>
internal class AssistantGenericNextStepNavigationViewModel : NotifyBindableBase, IAssistantGenericNextStepNavigationViewModel
{
    /// <summary>
    /// Held only to answer NextStepPurposeText from the assistant; the constructor's own observer
    /// reads the parameter directly.
    /// </summary>
    private readonly IAssistant assistant;
    private PropertyObserver<IAssistantStep> currentIsCompletedObserver;

    /// <summary>
    /// Initializes a new instance of the <see cref="AssistantGenericNextStepNavigationViewModel"/> class.
    /// </summary>
    /// <param name="assistant">
    /// The assistant.
    /// </param>
    /// <param name="eventAggregator">
    /// The event aggregator.
    /// </param>
    public AssistantGenericNextStepNavigationViewModel(IAssistant assistant, IEventAggregator eventAggregator)
    {
        this.assistant = assistant;
        // The false argument is passed as the command's second setting; execution always asks the
        // assistant for its next step, whichever step is shown.
        this.NextStepCommand = new RelayCommand(args => assistant.ShowNextStep(), false);

        // Both the aggregator and the event may be null, so without an aggregator the
        // default-button state is never tracked.
        eventAggregator?.GetEvent<ShowAssistantStepEvent>()?.Subscribe(this.OnShowAssistantStep);

        // Re-raises NextStepPurposeText whenever the assistant's value changes, so bindings on
        // this view model stay current.
        PropertyObserverFactory.CreateStatic(assistant, "NextStepPurposeText", step => this.RaisePropertyChanged("NextStepPurposeText"), true)
            .Register(this);
    }

    /// <summary>
    /// Gets the next step command.
    /// </summary>
    /// <value>
    /// The next step command.
    /// </value>
    public ICommand NextStepCommand { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the next step button is default.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the next step button is default; otherwise, <see langword="false"/>.
    /// </value>
    public bool NextStepButtonIsDefault
    {
        get => this.Get<bool>();

        set => this.Set(value);
    }

    /// <summary>
    /// Gets the next step purpose text.
    /// </summary>
    /// <value>
    /// The next step purpose text.
    /// </value>
    public string NextStepPurposeText => this.assistant.NextStepPurposeText;

    private void OnShowAssistantStep(IAssistantStep obj)
    {
        // Only the step currently shown may drive the default state; disposing the previous
        // observer keeps an earlier step's IsCompleted from overwriting it.
        this.currentIsCompletedObserver?.Dispose();
        // The true argument is passed on creation, so the button state is applied for the new step
        // right away and not only on its next change.
        this.currentIsCompletedObserver = PropertyObserverFactory.CreateStatic(obj, "IsCompleted", step => { this.NextStepButtonIsDefault = step.IsCompleted; }, true);
    }
}
