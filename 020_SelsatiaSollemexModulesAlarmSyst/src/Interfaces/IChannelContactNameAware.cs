/*
 * Contract for anything that carries an editable contact name string.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IChannelContactNameAware
    {
        string ContactName { get; set; }
    }
}
