/*
 * Marks a model that carries a settable IsChimed flag.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    public interface IChimed
    {
        #region Properties

        bool IsChimed { get; set; }

        #endregion
    }
}
