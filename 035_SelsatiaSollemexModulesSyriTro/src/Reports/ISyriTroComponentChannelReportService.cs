/*
 * Describes, as a string, the slot and position a channel is connected to.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Reports
{
    internal interface ISyriTroComponentChannelReportService
    {
        string GetConnectedSlotAndPosition(IChannelModel channel);
    }
}
