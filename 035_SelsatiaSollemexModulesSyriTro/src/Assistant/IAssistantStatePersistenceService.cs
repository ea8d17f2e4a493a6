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
    internal interface IAssistantStatePersistenceService
    {

    }
}
