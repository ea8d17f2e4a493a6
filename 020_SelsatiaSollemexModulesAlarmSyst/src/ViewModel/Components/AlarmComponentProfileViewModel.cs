/*
 * Holds a fixed index and display name for an alarm component profile. ToString returns the name,
 * so controls that render items through ToString show the name.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components;

public class AlarmComponentProfileViewModel : IAlarmComponentProfileViewModel
{
    public AlarmComponentProfileViewModel(int index, string name)
    {
        this.Index = index;
        this.Name = name;
    }

    public int Index { get; }

    public string Name { get; }

    public override string ToString()
    {
        return this.Name;
    }
}
