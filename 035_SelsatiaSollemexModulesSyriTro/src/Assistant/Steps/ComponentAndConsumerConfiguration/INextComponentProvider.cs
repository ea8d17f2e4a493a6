namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General;

    /// <summary>
    /// Provides the next child of the building zoom.
    /// </summary>
    internal interface INextComponentProvider
    {

    }
}
