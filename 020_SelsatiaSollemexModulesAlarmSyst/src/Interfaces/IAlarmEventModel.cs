/*
 * Read-only shape of one alarm event: a unique name, an icon resource name and display text.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmEventModel
    {
        string UniqueName { get; }

        string IconResourceName { get; }

        string DisplayName { get; }
    }
}
