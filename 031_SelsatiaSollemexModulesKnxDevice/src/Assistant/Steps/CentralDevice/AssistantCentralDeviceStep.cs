namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.CentralDevice;

using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Infrastructure.Assistant;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using Resources = Selsatia.Sollemex.Resources.Resources;

/// <summary>
/// Implements the "Assistant central device step" functionality.
/// </summary>
internal class AssistantCentralDeviceStep : NotifyBindableBase, IAssistantStep
{
    /// <summary>
    /// The assistant shows this step, and the devices provider decides completion. The aggregator
    /// announces completion changes and may be null.
    /// </summary>
    private readonly IAssistant assistant;
    private readonly IDevicesCollectionProvider devicesCollectionProvider;
    private readonly IEventAggregator eventAggregator;

    /// <summary>
    /// Initializes a new instance of the <see cref="AssistantCentralDeviceStep"/> class.
    /// </summary>
    /// <param name="assistant">
    /// The assistant.
    /// </param>
    /// <param name="devicesCollectionProvider">
    /// The devices collection provider.
    /// </param>
    /// <param name="eventAggregator">
    /// The event aggregator.
    /// </param>
    public AssistantCentralDeviceStep(IAssistant assistant, IDevicesCollectionProvider devicesCollectionProvider, IEventAggregator eventAggregator)
    {
        this.assistant = assistant;
        this.devicesCollectionProvider = devicesCollectionProvider;
        this.eventAggregator = eventAggregator;
    }

    /// <summary>
    /// Gets the header of the step.
    /// </summary>
    /// <value>
    /// The header of the step.
    /// </value>
    public string Header => Resources.AssistantStepHeaderCentralDevice;

    /// <summary>
    /// Gets the name of the step.
    /// </summary>
    /// <value>
    /// The name of the step.
    /// </value>
    public string Name => "CentralDevice";

    /// <summary>
    /// Gets the name of the view.
    /// </summary>
    /// <value>
    /// The name of the view.
    /// </value>
    public string ViewName => AssistantNames.Views.Devices;

    /// <summary>
    /// Gets the purpose text.
    /// </summary>
    /// <value>
    /// The purpose text.
    /// </value>
    public string PurposeText => Resources.AssistantAddCentralDeviceStep;

    /// <summary>
    /// Gets a value indicating whether the completion has been archived.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the completion  has been archived; otherwise, <see langword="false"/>.
    /// </value>
    public bool IsCompleted
    {
        get => this.Get<bool>();

        private set => this.Set(value);
    }

    /// <summary>
    /// Gets a value indicating whether the assistant step is necessary.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the assistant step is necessary; otherwise, <see langword="false"/>.
    /// </value>
    public bool IsNecessary => true;

    /// <summary>
    /// Gets the assistant step's completion restriction advice's header.
    /// </summary>
    /// <value>
    /// The assistant step's completion restriction advice's header.
    /// </value>
    public string CompletionRestrictionAdviceHeader => Resources.AssistantStepRequiresCompletionHeaderCentralDevices;

    /// <summary>
    /// Gets the assistant step's introduction dialog title.
    /// </summary>
    /// <value>
    /// The assistant step's introduction dialog title.
    /// </value>
    public string IntroductionTitle { get; } = Resources.AssistantIntroductionDialogTitleCentralDevice;

    /// <summary>
    /// Gets the assistant step's introduction dialog description.
    /// </summary>
    /// <value>
    /// The assistant step's introduction dialog description.
    /// </value>
    public string IntroductionDescription { get; } = Resources.AssistantIntroductionDialogDescriptionCentralDevice;

    /// <summary>
    /// Gets the assistant step's completion restriction advice.
    /// </summary>
    /// <value>
    /// The assistant step's completion restriction advice.
    /// </value>
    public string CompletionRestrictionAdvice { get; } = Resources.AssistantStepRequiresCompletionContentCentralDevices;

    /// <summary>
    /// Gets the introduction video source.
    /// </summary>
    /// <value>
    /// The introduction video source.
    /// </value>
    public string IntroductionVideoSource { get; } = "IntroductionCentralDevices.mp4";

    /// <summary>
    /// Shows this step.
    /// </summary>
    public void Show()
    {
        // Passes false as the assistant's second Show argument for this step.
        this.assistant.Show(this, false);
    }

    /// <inheritdoc />
    public void Attach()
    {
        // Clearing first drops any observer from an earlier Attach, so repeated attaching never
        // leaves two handlers updating completion.
        this.WeakEventListenerCollection.Clear();

        // Re-evaluates completion on every change to the physical device collection while the step
        // is attached.
        new CollectionObserverFactory()
            .Observe(this.devicesCollectionProvider.GetAllPhysicalDevices())
            .OnChangeDo(_ => this.UpdateCompletion(this.devicesCollectionProvider))
            .Register(this);

        // Sets the starting state at once, since the observer only fires on later changes.
        this.UpdateCompletion(this.devicesCollectionProvider);
    }

    /// <inheritdoc />
    public void Detach()
    {
        // Stops completion tracking; IsCompleted keeps its last value until the next Attach.
        this.WeakEventListenerCollection.Clear();
    }

    /// <summary>
    /// Counts the step complete as soon as at least one physical device exists. The event is
    /// published only on an actual change, so repeated collection changes with the same outcome
    /// stay silent.
    /// </summary>
    private void UpdateCompletion(IDevicesCollectionProvider devicesProvider)
    {
        var isCompleted = devicesProvider.GetAllPhysicalDevices().Any();
        if (isCompleted != this.IsCompleted)
        {
            this.IsCompleted = isCompleted;
            this.eventAggregator?.GetEvent<AssistantStepCompletionChangedEvent>().Publish();
        }
    }
}
