/*
 * Single-flag contract marking whether an element triggers a chime.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IChimed
    {
        bool IsChimed { get; set; }
    }
}
