/*
 * Saves the assistant's position whenever the building zoom view changes or an assistant step is
 * shown. The constructor subscribes to both events, and both route through SaveIfNeeded.
 * SaveIfNeeded saves only while the assistant is running and has a current step. Save gathers the
 * current step identifier, the current level id and the id of the last selected tree item. It
 * hands them to the update performer, which writes them under the current project.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using System;
    using System.Linq;

    using Selsatia.Sollemex.Universal.Infrastructure.Assistant;

    using Prism.Events;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Core.Contracts.Buildings;

    /// <summary>
    /// Service to save assistant state.
    /// </summary>
    internal class AssistantStatePersistenceService : IAssistantStatePersistenceService
    {
        /// <summary>
        /// These dependencies are Lazy, so each one is resolved only when a save first reads it,
        /// not when the service is built.
        /// </summary>
        private readonly Lazy<IAssistantStateUpdatePerformer> assistantStateUpdatePerformer;
        private readonly Lazy<IAssistant> assistant;
        private readonly Lazy<IBuildingZoomViewCurrentLevelProvider> buildingZoomViewLevelProvider;
        private readonly Lazy<ISelectedTreeItemViewModelCollectionProvider> selectionProvider;
        private readonly IObvobexMode obvobexMode;
        private readonly IAssistantNavigationState navigationState;

        public AssistantStatePersistenceService(Lazy<IAssistant> assistant, IEventAggregator eventAggregator, Lazy<IBuildingZoomViewCurrentLevelProvider> buildingZoomViewLevelProvider, Lazy<ISelectedTreeItemViewModelCollectionProvider> selectionProvider, Lazy<IAssistantStateUpdatePerformer> assistantStateUpdatePerformer, IObvobexMode obvobexMode, IAssistantNavigationState navigationState)
        {
            this.assistant = assistant;
            this.assistantStateUpdatePerformer = assistantStateUpdatePerformer;
            this.obvobexMode = obvobexMode;
            this.navigationState = navigationState;
            this.buildingZoomViewLevelProvider = buildingZoomViewLevelProvider;
            this.selectionProvider = selectionProvider;
            // GetEvent results are null-checked. If an event is missing, that trigger is simply
            // left unsubscribed.
            eventAggregator.GetEvent<BuildingZoomViewStateChangedEvent>()?.Subscribe(this.OnBuildingZoomViewStateChanged);
            eventAggregator.GetEvent<ShowAssistantStepEvent>()?.Subscribe(this.OnShowStep);
        }

        private void OnBuildingZoomViewStateChanged()
        {
            this.SaveIfNeeded(this.Save);
        }

        /// <summary>
        /// The step carried by the event is ignored. Save reads the assistant's own current step
        /// instead.
        /// </summary>
        private void OnShowStep(IAssistantStep obj)
        {
            this.SaveIfNeeded(this.Save);
        }

        private void SaveIfNeeded(Action saveOperation)
        {
            if (this.obvobexMode.AssistantRunning && this.assistant.Value.CurrentStep != null)
            {
                saveOperation();
            }
        }

        private void Save()
        {
            // Each value comes from a null-conditional chain. With no level or no selection the
            // state is still saved, with null in that field. Only the last item of a multiple
            // selection is kept.
            this.assistantStateUpdatePerformer.Value.SaveProperties(this.assistant?.Value.CurrentStepIdentifier, this.buildingZoomViewLevelProvider?.Value?.CurrentLevel?.Id?.Id, this.selectionProvider?.Value?.SelectedItems?.LastOrDefault()?.Id?.Id);
        }
    }
}
