using System;
using System.IO;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Watches a folder for file changes, implemented by FileSystemWatcher.
    /// </summary>
    public interface IFileSystemWatcher : IDisposable
    {
        event FileSystemEventHandler Changed;

        event FileSystemEventHandler Created;

        event FileSystemEventHandler Deleted;

        bool EnableRaisingEvents { get; set; }

        string Filter { get; set; }

        NotifyFilters NotifyFilter { get; set; }

        string Path { get; set; }

        void Copy(string source, string destination);

        IFileSystemWatcher ObserveFolder(string filePath, string filterExpression = "*.*");

        IFileSystemWatcher OnDeleteDo(Action<string> removeHandler);

        IFileSystemWatcher OnUpdateDo(Action<string> updateHandler);
    }
}
