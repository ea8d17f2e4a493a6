namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using log4net;
    using Contracts.Mapping;
    using Contracts.Services.PersistenceInformation;
    using Core.Contracts;
    using Universal.Collections;
    using Universal.Extensions;
    using Universal.Helper;
    using Universal.Logging;

    /// <summary>
    /// Keeps every channel accepted by the filter in foundConnectables, and in activeConnectables
    /// only those whose channel model is currently enabled.
    /// </summary>
    public interface IDualTecInformationConnectableHost
    {
        WeakEventListenerCollection WeakEventListenerCollection { get; }
        bool TryGetConnectableInformation(IChannelConnectorConnectable connectable, out IDualTecInformationConnectable information);
    }
}
