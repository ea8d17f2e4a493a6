/*
 * Describes one alarm event for display, with a checked flag that is its only settable member.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    public interface IAlarmEventViewModel
    {
        #region Properties

        string Identifier { get; }

        string DisplayName { get; }

        string IconResource { get; }

        bool IsChecked { get; set; }

        #endregion
    }
}
