/*
 * Holds one alarm event's unique name, icon resource name and display name; the constructor sets
 * all three, and only the class itself can change them afterwards.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
  public class AlarmEventModel : IAlarmEventModel
  {
    public AlarmEventModel(string uniqueName, string iconResourceName, string displayName)
    {
      UniqueName = uniqueName;
      IconResourceName = iconResourceName;
      DisplayName = displayName;
    }

    public string UniqueName { get; private set; }

    public string IconResourceName { get; private set; }

    public string DisplayName { get; private set; }
  }
}
