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
    /// <summary>
    /// Assistant step for scene configuration; it is flagged necessary only while the open project
    /// holds at least one scene function.
    /// </summary>
    public interface IAssistantSceneConfigurationStep
    {
        string Header { get; }
        string ViewName { get; }
        string PurposeText { get; }
        bool IsCompleted { get; }
        bool IsNecessary { get; set; }
        string CompletionRestrictionAdviceHeader { get; }
        string CompletionRestrictionAdvice { get; }
        string IntroductionVideoSource { get; }
        string IntroductionTitle { get; }
        string IntroductionDescription { get; }
        void Show();
        void Attach();
        void Detach();
    }
}
