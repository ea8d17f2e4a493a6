/*
 * Verifies a package signature using the package id and archive file access; metaData defaults to
 * false.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using Universal.Interfaces.Helper;

  public interface IPackageSignatureService
  {
    bool Verify(string packageId, IFileAccess zipArchive, bool metaData = false);
  }
}
