/*
 * Contract for one selectable alarm event item in a list.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmEventViewModel
    {
        string Identifier { get; }
        string DisplayName { get; }
        string IconResource { get; }
        bool IsChecked { get; set; }
    }
}
