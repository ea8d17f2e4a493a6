/*
 * Exposes the step view models that a breadcrumb view binds to.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public interface IAssistantBreadCrumbViewModel
    {
        IEnumerable<IAssistantStepViewModel> Steps { get; }
    }
}
