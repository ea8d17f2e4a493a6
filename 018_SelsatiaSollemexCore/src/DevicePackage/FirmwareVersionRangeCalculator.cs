/*
 * Maps a firmware version to the block of one hundred major numbers it falls in. For example,
 * major 1234 gives minimum 1200 and maximum 1299.
 */
namespace Selsatia.Sollemex.Core.DevicePackage
{
   using System;
   using Selsatia.Sollemex.Core.Contracts.DevicePackage;

   public class FirmwareVersionRangeCalculator : IFirmwareVersionRangeCalculator
   {
      public int CalculateMinimum(Version version)
      {
         // Integer division truncates before multiplying back. A null version counts as major 0,
         // giving the range 0 to 99.
         return (version?.Major ?? 0) / 100 * 100;
      }

      public int CalculateMinimum(string version)
      {
         if (Version.TryParse(version, out var parsedVersion))
         {
            return this.CalculateMinimum(parsedVersion);
         }

         // -1 marks a string that Version.TryParse rejects, null included.
         return -1;
      }

      public int CalculateMaximum(Version version)
      {
         return this.CalculateMinimum(version) + 99;
      }

      public int CalculateMaximum(string version)
      {
         if (Version.TryParse(version, out var parsedVersion))
         {
            return this.CalculateMaximum(parsedVersion);
         }

         return -1;
      }
   }
}
