/*
 * Marks a model that exposes a settable EntryDoorDevice flag.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    public interface IEntryDoor
    {
        #region Properties

        bool EntryDoorDevice { get; set; }

        #endregion
    }
}
