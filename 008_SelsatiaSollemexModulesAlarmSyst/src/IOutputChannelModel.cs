/*
 * Output channel contract that also hosts alarm event groups and a contact name. It adds a contact
 * type, a duration and a flag for whether that duration is used.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using Core.Contracts;
    using Types;
    using Models;

    public interface IOutputChannelModel: IChannelModel, IAlarmEventGroupHostModel, IChannelContactNameAware
    {
        #region Properties

        IoContactType OutputContactType { get; set; }

        bool UseDuration { get; set; }

        int Duration { get; set; }

        #endregion
    }
}
