/*
 * Builds the assistant's sequence of steps by looking up a fixed, ordered list of step names in a
 * keyed registry that the container injects. Create is an iterator, so each lookup happens only as
 * the caller enumerates the result.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using System.Collections.Generic;

    using Autofac.Features.Indexed;

    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Universal.Infrastructure;

    internal class AssistantFactory : IAssistantFactory
    {
        private readonly IIndex<string, IAssistantStep> registry;

        public AssistantFactory(IIndex<string, IAssistantStep> registry)
        {
            this.registry = registry;
        }

        /// <summary>
        /// Step names in the order the assistant presents its steps. Reordering these lines
        /// reorders the steps that Create yields.
        /// </summary>
        private static IEnumerable<string> StepNames
        {
            get
            {
                yield return AssistantNames.Steps.Buildings;
                yield return AssistantNames.Steps.CentralDevice;
                yield return AssistantNames.Steps.ConsumerAndComponents;
                yield return AssistantNames.Steps.SceneConfiguration;
                yield return AssistantNames.Steps.Configuration;
                yield return AssistantNames.Steps.User;
            }
        }

        public IEnumerable<IAssistantStep> Create()
        {
            foreach (var stepName in StepNames)
            {
                IAssistantStep step;
                // A name with no registered step is skipped rather than raising an error, so the
                // sequence can hold fewer than six steps.
                if (this.registry.TryGetValue(stepName, out step))
                {
                    yield return step;
                }
            }
        }
    }
}
