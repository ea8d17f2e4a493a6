/*
 * Byte-sized states for password policy fulfillment, with zero meaning unknown.
 */
namespace Selsatia.BaseSystem.Helper
{
    public enum EnumPassordPolicyState : byte
    {
        PoliciesFulfillmentUnknow = 0,
        PoliciesFulfillmentUnacceptable = 11,
        PoliciesFulfillmentInMiddle = 12,
        PoliciesFulfillmentIsGiven = 13
    }
}
