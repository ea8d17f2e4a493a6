/*
 * Writes the assistant position into the AssistantStates entity of the current project.
 * SaveProperties wraps each of the three values in a setter action and passes all of them to the
 * model creator's UpdateOrCreate in one call. Every field is assigned, so a null argument
 * overwrites the stored value with null.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using System;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Performes the update of the assistant state.
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Modules.SyriTro.Assistant.IAssistantStateUpdatePerformer" />
    internal class AssistantStateUpdatePerformer : IAssistantStateUpdatePerformer
    {
        private readonly IModelCreator modelCreator;

        private readonly ICurrentProjectProvider currentProjectProvider;

        public AssistantStateUpdatePerformer(IModelCreator modelCreator, ICurrentProjectProvider currentProjectProvider)
        {
            this.modelCreator = modelCreator;
            this.currentProjectProvider = currentProjectProvider;
        }

        public void SaveProperties(string currentStepName, string currentLevelId, string currentSelectedItemId)
        {
            this.SaveAssistantStateProperties(state => state.ActiveStep = currentStepName, state => state.CurrentLevelId = currentLevelId, state => state.SelectedItemId = currentSelectedItemId);
        }

        /// <summary>
        /// params allows any number of setters. SaveProperties always passes exactly three.
        /// </summary>
        private void SaveAssistantStateProperties(params Action<IAssistantState>[] setProperties)
        {
            this.modelCreator.UpdateOrCreate(this.GetParent(), QualifiedName.AssistantStates, setProperties);
        }

        private IIdObject GetParent()
        {
            // When no project provider was injected, the parent is null.
            return this.currentProjectProvider?.GetCurrentProjectId();
        }
    }
}
