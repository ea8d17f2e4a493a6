/*
 * A scene configuration extended with a timer type, validity, recurrence and trigger value, each
 * stored through the base class's Get and Set.
 */
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;

public class TimerConfiguration : SceneConfiguration, ITimerConfiguration
{
    public ITimerType Type
    {
        get => Get<ITimerType>();
        set => Set(value);
    }

    public ITimerValidity Validity
    {
        get => Get<ITimerValidity>();
        set => Set(value);
    }

    public ITimerRecurrence Recurrence
    {
        get => Get<ITimerRecurrence>();
        set => Set(value);
    }

    public int TriggerValue
    {
        get => Get<int>();
        set => Set(value);
    }

    /// <summary>
    /// Creates a new configuration when given null; otherwise it overwrites the given one and
    /// returns that same instance. It enables the configuration and resets type, validity and
    /// recurrence to their defaults. Index and TriggerValue keep their current values.
    /// </summary>
    public static ITimerConfiguration GetDefault(ITimerConfiguration? timerConfiguration)
    {
        timerConfiguration ??= new TimerConfiguration();

        timerConfiguration.Enabled = true;
        timerConfiguration.Type = TimerType.GetDefault();
        timerConfiguration.Validity = TimerValidity.GetDefault();
        timerConfiguration.Recurrence = TimerRecurrence.GetDefault();

        return timerConfiguration;
    }
}
