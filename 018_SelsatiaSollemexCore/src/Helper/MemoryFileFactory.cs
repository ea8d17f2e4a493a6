/*
 * Creates in-memory archive file access from either an archive name or a stream, passing the
 * optional name filter through unchanged.
 */
using System;
using System.IO;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Helper
{
  public class MemoryFileFactory : IMemoryFileFactory
  {
    public IFileAccess Create(string archiveName, Predicate<string> filter = null) => new MemoryArchiveFile(archiveName, filter);

    public IFileAccess Create(Stream archiveStream, Predicate<string> filter = null) => new MemoryArchiveFile(archiveStream, filter);
  }
}
