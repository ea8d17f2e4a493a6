/*
 * Puts the framework file watcher behind IFileSystemWatcher and adds a fluent setup. ObserveFolder
 * sets the path and filter and starts raising events. OnDeleteDo and OnUpdateDo each store one
 * callback and subscribe a shared handler. Each Changed or Deleted event then goes through that
 * handler, which takes a lock and passes the file's full path to the stored callback. Copy is a
 * separate file-copy helper.
 */
using System;
using System.IO;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using JetBrains.Annotations;
using log4net;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class FileSystemWatcher : System.IO.FileSystemWatcher, IFileSystemWatcher
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FileSystemWatcher)); 
        private readonly object lockObject = new object();
        private Action<string> onDeleted;
        private Action<string> onUpdateDo;

        /// <summary>
        /// The explicit interface members forward to the inherited events and properties, so
        /// subscribing through the interface subscribes the base watcher directly.
        /// </summary>
        event System.IO.FileSystemEventHandler IFileSystemWatcher.Changed
        {
            add => Changed += value;
            remove => Changed -= value;
        }

        event System.IO.FileSystemEventHandler IFileSystemWatcher.Created
        {
            add => Created += value;
            remove => Created -= value;
        }

        event System.IO.FileSystemEventHandler IFileSystemWatcher.Deleted
        {
            add => Deleted += value;
            remove => Deleted -= value;
        }

        bool IFileSystemWatcher.EnableRaisingEvents
        {
            get => EnableRaisingEvents;
            set => EnableRaisingEvents = value;
        }

        string IFileSystemWatcher.Filter
        {
            get => Filter;
            set => Filter = value;
        }

        NotifyFilters IFileSystemWatcher.NotifyFilter
        {
            get => NotifyFilter;
            set => NotifyFilter = value;
        }

        string IFileSystemWatcher.Path
        {
            get => Path;
            set => Path = value;
        }

        public void Copy(string source, string destination)
        {
            // The source allows other readers while it is open. The destination is created or
            // truncated with no sharing, so opening it fails if another handle already holds it.
            using (var sourceStream = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var destinationStream = new FileStream(destination, FileMode.Create, FileAccess.Write,
                FileShare.None))
            {
                sourceStream.CopyTo(destinationStream);
                destinationStream.Close();
                sourceStream.Close();
            }
        }

        public IFileSystemWatcher ObserveFolder([PathReference] string filePath, string filterExpression = "*.*")
        {
            Path = filePath;
            Filter = filterExpression;
            // Raising is switched on last, so events start only after both path and filter are in
            // place.
            EnableRaisingEvents = true;
            return this;
        }

        public IFileSystemWatcher OnDeleteDo(Action<string> removeHandler)
        {
            // Each call replaces the stored callback but adds one more subscription, so calling it
            // twice runs the latest callback twice per event.
            onDeleted = removeHandler;
            Deleted += OnHandleFileSystemWatcherEvent;

            return this;
        }

        public IFileSystemWatcher OnUpdateDo(Action<string> updateHandler)
        {
            onUpdateDo = updateHandler;
            Changed += OnHandleFileSystemWatcherEvent;
            return this;
        }

        private void ExecuteChangeAction(FileSystemEventArgs e)
        {
            onUpdateDo?.Invoke(e.FullPath);
        }

        private void ExecuteCreateAction(FileSystemEventArgs e)
        {
            Log.Debug("ExecuteCreateAction not implemented.");
        }

        private void ExecuteDeleteAction(FileSystemEventArgs e)
        {
            onDeleted?.Invoke(e.FullPath);
        }

        private void OnHandleFileSystemWatcherEvent(object sender, FileSystemEventArgs e)
        {
            try
            {
                // The lock lets only one callback run at a time, because the base watcher can
                // raise events on several threads at once.
                lock (lockObject)
                {
                    // Created is only logged here, and any other change type falls through without
                    // action.
                    switch (e.ChangeType)
                    {
                        case WatcherChangeTypes.Created:
                            ExecuteCreateAction(e);
                            break;
                        case WatcherChangeTypes.Changed:
                            ExecuteChangeAction(e);
                            break;
                        case WatcherChangeTypes.Deleted:
                            ExecuteDeleteAction(e);
                            break;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
