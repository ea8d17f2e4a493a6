/*
 * Marks a model that carries a readable and writable contact name string.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    public interface IChannelContactNameAware
    {
        #region Properties

        string ContactName { get; set; }

        #endregion IChannelContactNameAware
    }
}
