using System.Timers;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// <see cref="ITimer"/> over System.Timers.Timer.
    /// </summary>
    public class TimerWrapper : Timer, ITimer
    {
    }
}
