/*
 * Whether a timer offset applies before or after its reference.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public enum TimerOffsetDirectionEnum
	{
        Before,
        After,
    }
}
