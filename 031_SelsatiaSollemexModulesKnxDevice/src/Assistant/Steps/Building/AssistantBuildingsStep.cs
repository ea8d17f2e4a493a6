namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.Building;

using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Infrastructure.Assistant;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;
using Resources = Selsatia.Sollemex.Resources.Resources;

/// <summary>
/// Implements the "Assistant building step" functionality.
/// </summary>
internal class AssistantBuildingsStep : NotifyBindableBase, IAssistantStep
{
    /// <summary>
    /// The repository factory and building factory locate the location collection. The aggregator
    /// announces completion changes and may be null.
    /// </summary>
    private readonly IAssistant assistant;
    private readonly IRepositoryFactory repositoryFactory;
    private readonly IBuildingFactory buildingFactory;
    private readonly IEventAggregator eventAggregator;

    /// <summary>
    /// Initializes a new instance of the <see cref="AssistantBuildingsStep"/> class.
    /// </summary>
    /// <param name="assistant">
    /// The assistant.
    /// </param>
    /// <param name="repositoryFactory">
    /// The repository factory.
    /// </param>
    /// <param name="buildingFactory">
    /// The building factory.
    /// </param>
    /// <param name="eventAggregator">
    /// The event aggregator.
    /// </param>
    public AssistantBuildingsStep(IAssistant assistant, IRepositoryFactory repositoryFactory, IBuildingFactory buildingFactory, IEventAggregator eventAggregator)
    {
        this.assistant = assistant;
        this.repositoryFactory = repositoryFactory;
        this.buildingFactory = buildingFactory;
        this.eventAggregator = eventAggregator;
    }

    /// <summary>
    /// Gets the assistant step's introduction dialog title.
    /// </summary>
    /// <value>
    /// The assistant step's introduction dialog title.
    /// </value>
    public string IntroductionTitle { get; } = Resources.AssistantIntroductionDialogTitleBuilding;

    /// <summary>
    /// Gets the assistant step's introduction dialog description.
    /// </summary>
    /// <value>
    /// The assistant step's introduction dialog description.
    /// </value>
    public string IntroductionDescription { get; } = Resources.AssistantIntroductionDialogDescriptionBuilding;

    /// <summary>
    /// Gets the assistant step's completion restriction advice.
    /// </summary>
    /// <value>
    /// The assistant step's completion restriction advice.
    /// </value>
    public string CompletionRestrictionAdvice { get; } = Resources.AssistantStepRequiresCompletionContentBuilding;

    /// <summary>
    /// Gets the introduction video source.
    /// </summary>
    /// <value>
    /// The introduction video source.
    /// </value>
    public string IntroductionVideoSource { get; } = "IntroductionBuildings.mp4";

    /// <summary>
    /// Gets the header.
    /// </summary>
    /// <value>
    /// The header.
    /// </value>
    public string Header => Resources.BuildingTile;

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name => "Building";

    /// <summary>
    /// Gets the name of the view.
    /// </summary>
    /// <value>
    /// The name of the view.
    /// </value>
    public string ViewName => AssistantNames.Views.Building;

    /// <summary>
    /// Gets the text describing the purpose of the step.
    /// </summary>
    /// <value>
    /// The purpose text.
    /// </value>
    public string PurposeText => string.Empty;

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
    /// Gets a value indicating whether this instance is necessary.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the assistant step is necessary; otherwise, <see langword="false"/>.
    /// </value>
    public bool IsNecessary => true;

    /// <summary>
    /// Gets the completion restriction advice's header.
    /// </summary>
    /// <value>
    /// The completion restriction advice's header.
    /// </value>
    public string CompletionRestrictionAdviceHeader => Resources.AssistantStepRequiresCompletionHeaderBuilding;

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

        // The repository is disposed when this block ends, while the registered observer keeps
        // watching and reading locationItems afterwards.
        using (var repository = this.repositoryFactory.CreateRepository())
        {
            // Reads the Location children of the building entry point; the step counts as complete
            // once any location exists below it.
            var locationItems = repository.GetChildCollection<ILocationModel>(this.buildingFactory.GetEntryPoint(), QualifiedName.Location);
            // The handler captures this same collection instance, so later changes are measured
            // against the collection observed here.
            new CollectionObserverFactory()
                .Observe(locationItems)
                .OnChangeDo(_ => this.UpdateCompletion(locationItems))
                .Register(this);

            // Sets the starting state at once, since the observer only fires on later changes.
            this.UpdateCompletion(locationItems);
        }
    }

    /// <inheritdoc />
    public void Detach()
    {
        // Stops completion tracking; IsCompleted keeps its last value until the next Attach.
        this.WeakEventListenerCollection.Clear();
    }

    /// <summary>
    /// Publishes the completion event only when the value flips, for example from zero locations to
    /// one, not on every collection change.
    /// </summary>
    private void UpdateCompletion(IObservableCollection<ILocationModel> locationItems)
    {
        bool isCompleted = locationItems.Any();
        if (isCompleted != this.IsCompleted)
        {
            this.IsCompleted = isCompleted;
            this.eventAggregator?.GetEvent<AssistantStepCompletionChangedEvent>().Publish();
        }
    }
}
