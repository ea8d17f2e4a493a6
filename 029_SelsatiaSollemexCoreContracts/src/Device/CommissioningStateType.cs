using System.ComponentModel;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   /// <summary>
   /// Indicates whether a physical device must be commissioned before use or not.
   /// Rules:
   /// * PhysicalDevices before 7.2 => Initial
   /// * PhysicalDevices >= 7.2      => Must correspond to manifest.xml.
   /// </summary>
   [TypeConverter(typeof(DefaultEnumTypeConverter<CommissioningStateType>))]
   public enum CommissioningStateType
   {
      /// <summary>
      /// Should be deprecated. Indicates that no commissioning has been done so far. 
      /// </summary>
      Initial = 0,

      /// <summary>
      /// Commissioning is done correctly.
      /// </summary>
      Commissioned = 1,

      /// <summary>
      /// Commissioning is required. Device still works.
      /// </summary>
      CommissioningRequired = 2,
      CommunicationEstablished = 3,
      NonCommissioned = 4,
      Tested = 5
   }
}
