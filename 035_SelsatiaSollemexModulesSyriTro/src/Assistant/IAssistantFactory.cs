/*
 * Creates the sequence of steps that the assistant runs through.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Assistant;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    internal interface IAssistantFactory
    {
        IEnumerable<IAssistantStep> Create();
    }
}
