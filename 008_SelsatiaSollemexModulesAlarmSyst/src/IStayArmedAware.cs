/*
 * Marks a model that exposes a settable StayArmed flag.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    public interface IStayArmedAware
    {
        #region Properties

        bool StayArmed { get; set; }

        #endregion IStayArmedAware
    }
}
