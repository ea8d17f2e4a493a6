/*
 * Reads the saved assistant state of the project that is currently open.
 * GetAssistantStateProperties asks the model creator's GetExisting for the AssistantStates entry
 * under the current project id. The entry itself is written by AssistantStateUpdatePerformer.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Provides assistant state model.
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.Assistant.IAssistantStateModelProvider" />
    internal class AssistantStateModelProvider : IAssistantStateModelProvider
    {
        private readonly IModelCreator modelCreator;

        private readonly ICurrentProjectProvider currentProjectProvider;

        public AssistantStateModelProvider(IModelCreator modelCreator, ICurrentProjectProvider currentProjectProvider)
        {
            this.modelCreator = modelCreator;
            this.currentProjectProvider = currentProjectProvider;
        }

        public IAssistantState GetAssistantStateProperties()
        {
            return this.modelCreator.GetExisting<IAssistantState>(this.GetParent(), QualifiedName.AssistantStates);
        }

        #region Private Methods

        private IIdObject GetParent()
        {
            // When no project provider was injected, the null-conditional gives a null parent.
            // That null is passed on to the model creator unchanged.
            return this.currentProjectProvider?.GetCurrentProjectId();
        }

        #endregion
    }
}
