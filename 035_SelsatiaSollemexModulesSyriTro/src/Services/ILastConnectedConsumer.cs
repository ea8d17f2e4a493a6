/*
 * Stores one consumer channel per component through AddOrReplace, and returns an id for a
 * component through Get.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    internal interface ILastConnectedConsumer
    {
        void AddOrReplace(IIdObject component, ISlotConnectableChannel consumer);

        IIdObject Get(IIdObject component);
    }
}
