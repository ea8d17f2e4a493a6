/*
 * Contract that builds a channel model from a definition service helper and the URI of its parent.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using System;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IChannelModelFactory
    {
        IChannelModel Create(IDefinitionServiceHelper channel, Uri parentUri);        
    }
}
