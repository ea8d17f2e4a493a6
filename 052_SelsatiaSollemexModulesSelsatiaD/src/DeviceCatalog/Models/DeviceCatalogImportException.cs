/*
 * An expected-error exception for catalog import that carries, beside its message, how many
 * packages failed.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models
{
   using Selsatia.Sollemex.Universal.Exceptions;

   public class DeviceCatalogImportException : ExpectedException
   {
      private readonly int packagesWithError;

      public DeviceCatalogImportException(string errorMessage, int packagesWithError)
         : base(errorMessage)
      {
         this.packagesWithError = packagesWithError;
      }

      public int PackagesWithError => packagesWithError;
   }
}
