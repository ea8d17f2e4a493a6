using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Persistence;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation;
using Selsatia.Sollemex.Universal.Collections;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation
{
    /// <summary>
    /// Tracks the slot-bearing components of one sub-device so that connectable lookups can fall
    /// through from the device's own channel mappings to those of its components.
    /// </summary>
    public interface IDualTecInformationDevice
    {

    }
}
