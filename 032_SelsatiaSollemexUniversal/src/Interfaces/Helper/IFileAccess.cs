/*
 * Read access to a named file archive: entries can be looked up by name, listed with or without a
 * filter on the entry name, checked for and extracted to a directory, and the object must be
 * disposed after use.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IFileAccess : IDisposable
    {
        string FileName { get; }
        IFileAccessItem this[string fileName] { get; }
        IEnumerable<IFileAccessItem> GetEntries(Predicate<string> filter);
        IEnumerable<IFileAccessItem> GetEntries();
        bool ContainsEntry(string fileName);
        void ExtractToDirectory(string path);
    }
}
