/*
 * Arm state of an area: DISARM is 0, then ARM_AWAY is 1 and ARM_STAY is 2 by implicit numbering.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Enumerations
{
    public enum AreaStateType
    {
        DISARM = 0,
        ARM_AWAY,
        ARM_STAY,
    }
}
