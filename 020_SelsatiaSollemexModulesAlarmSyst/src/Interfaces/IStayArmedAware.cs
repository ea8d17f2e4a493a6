/*
 * Contract exposing one StayArmed flag, a name the security area model also declares.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IStayArmedAware
    {
        bool StayArmed { get; set; }
    }
}
