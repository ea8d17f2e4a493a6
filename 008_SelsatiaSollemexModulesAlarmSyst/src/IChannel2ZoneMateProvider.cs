/*
 * Maps a channel model to a zone model through a single lookup call.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using Core.Contracts;

    public interface IChannel2ZoneMateProvider
    {
        #region Methods

        IZoneModel GetMate(IChannelModel channel);

        #endregion
    }
}
