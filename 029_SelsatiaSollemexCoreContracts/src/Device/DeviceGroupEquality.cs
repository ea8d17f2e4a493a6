/*
 * Grades device group equality as none, main type only, or main type and revision.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public enum DeviceGroupEquality
   {
      AreNotEqual,
      OnlyMainTypeEquals,
      MainTypeAndRevisionAreEqual
   }
}
