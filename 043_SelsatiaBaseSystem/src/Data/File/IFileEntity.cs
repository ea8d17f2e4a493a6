/*
 * Domain entity contract adding a readable and settable content stream.
 */
using System.IO;

namespace Selsatia.BaseSystem.Data.File
{
  public interface IFileEntity : IDomainEntity
  {
    Stream Content { get; set; }
  }
}
