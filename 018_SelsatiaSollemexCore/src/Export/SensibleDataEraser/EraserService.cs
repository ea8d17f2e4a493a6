/*
 * Strips sensitive values from a zip archive given either as a stream or as a file; for a file, it
 * works on a renamed copy. Each entry's full path is offered to every injected IEraser. The
 * erasers that accept it are grouped under one wrapper per path: an XML wrapper for .xml paths, a
 * raw-bytes wrapper otherwise. Only after all entries are scanned do the erasers run, in
 * collection order, followed by one Save per wrapper. Failures are logged and returned as a result
 * carrying the exception rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;
using log4net;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser
{
    internal class EraserService : IEraserService
    {
        /// <summary>
        /// Compares wrappers by FullName with ordinal, case-sensitive equality. This lets the
        /// separate wrappers built for each matching eraser collapse onto one dictionary key.
        /// </summary>
        internal class ZipArchiveEntryComparer : IEqualityComparer<IZipArchiveEntry>
        {
            public bool Equals(IZipArchiveEntry x, IZipArchiveEntry y) { return x.FullName.Equals(y.FullName); }

            public int GetHashCode(IZipArchiveEntry obj) { return obj.FullName.GetHashCode(); }
        }

        internal class EraserResult : IEraserResult
        {
            public string FileName { get; set; }
            public bool   Failed   { get { return Exception != null; } }

            public Exception Exception { get; set; }

            /// <summary>
            /// With FileName null, as after a stream erase, File.Exists returns false and nothing
            /// is deleted.
            /// </summary>
            public void Delete() {
                if (File.Exists(FileName)) {
                    File.Delete(FileName);
                }
            }
        }

        private static readonly ILog                                                          Log = EnUsLogManager.GetLogger(typeof(EraserService));
        private readonly        IEnumerable<IEraser>                                          eraserCollection;
        private readonly        Func<ZipArchiveEntry, IXmlArchiveEntry>                       createXmlArchiveEntry;
        private readonly        Func<ZipArchiveEntry, IFileArchiveEntry>                      createFileArchiveEntry;

        public EraserService(IEnumerable<IEraser> eraserCollection,
                             Func<ZipArchiveEntry, IXmlArchiveEntry> createXmlArchiveEntry,
                             Func<ZipArchiveEntry, IFileArchiveEntry> createFileArchiveEntry) {

            this.eraserCollection      = eraserCollection;
            this.createXmlArchiveEntry = createXmlArchiveEntry;
            this.createFileArchiveEntry = createFileArchiveEntry;

        }

        public IEraserResult Erase(IStream fileStream) { return Erase(fileStream.GetStream()); }

        public IEraserResult Erase(Stream fileStream) {

            try {
                EraseRecursive(fileStream);
                return new EraserResult { FileName = null };
            } catch (Exception exception) {
                Log.Fatal("Unable to erase data from given stream", exception);
                return new EraserResult { Exception = exception };
            }

        }

        /// <summary>
        /// If erasing the copy fails, the result still carries the copy's path beside the
        /// exception, so the caller can Delete it.
        /// </summary>
        public IEraserResult Erase(string filename) {

            var targetName = CreateTargetFileName(filename);
            try {
                File.Copy(filename, targetName);
                using (var fileStream = new FileStream(targetName, FileMode.OpenOrCreate)) {
                    var eraseResult = Erase(fileStream);
                    eraseResult.FileName = targetName;
                    return eraseResult;
                }
            } catch (Exception exception) {
                Log.Fatal("Unable to erase data from " + targetName, exception);
                return new EraserResult { Exception = exception };
            }

        }

        /// <summary>
        /// The first wrapper stored for a path stays the key, and each later matching eraser is
        /// appended to its list.
        /// </summary>
        private void AddEraserStepsToDictionary(ZipArchiveEntry zipArchiveEntry, IDictionary<IZipArchiveEntry, IList<IEraser>> listEraserSteps) {
            var currentEraserSteps = eraserCollection.Where(e => e.CanErase(zipArchiveEntry.FullName));
            foreach (var entity in currentEraserSteps) {
                var currentXmlArchiveEntry = CreateZipArchiveEntry(zipArchiveEntry);
                if (!listEraserSteps.ContainsKey(currentXmlArchiveEntry)) {
                    var xmlListEraserSteps = new List<IEraser> { entity };
                    listEraserSteps.Add(currentXmlArchiveEntry, xmlListEraserSteps);
                } else {
                    listEraserSteps[currentXmlArchiveEntry].Add(entity);
                }
            }
        }

        private void EraseRecursive(Stream stream) {

            IDictionary<IZipArchiveEntry, IList<IEraser>> listEraserSteps = new Dictionary<IZipArchiveEntry, IList<IEraser>>(new ZipArchiveEntryComparer());
            // leaveOpen keeps the caller's stream usable; the changes are written back when the
            // archive is disposed.
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Update, true)) {
                foreach (var item in archive.Entries) {
                    if (!Path.GetExtension(item.Name).Equals(".gds"))
                        AddEraserStepsToDictionary(item, listEraserSteps);
                    if (Path.GetExtension(item.Name).Equals(".bin")) {
                        // Only a .bin whose immediate folder is projectzips is opened as a nested
                        // archive. For a/projectzips/p.bin, GetDirectoryName gives a/projectzips
                        // and GetFileName then gives projectzips. The nested archive is erased
                        // before this archive's own steps run.
                        if (Path.GetFileName(Path.GetDirectoryName(item.FullName))?.Equals("projectzips") ?? false) {
                            EraseRecursive(item.Open());
                        }
                    }
                }

                // Saving creates and deletes entries, which would break the foreach over Entries,
                // so every step waits until collection ends.
                foreach (var entry in listEraserSteps) {

                    foreach (var eraser in entry.Value) {

                        eraser.Execute(entry.Key);
                    }
                    entry.Key.Save();
                }
            }
        }

        private IZipArchiveEntry CreateZipArchiveEntry(ZipArchiveEntry zipArchiveEntry) {

            // Case-sensitive: a path ending in .XML gets the byte wrapper.
            if (Path.GetExtension(zipArchiveEntry.FullName) == ".xml") {
                return createXmlArchiveEntry(zipArchiveEntry);
            }

            return createFileArchiveEntry(zipArchiveEntry);
        }

        /// <summary>
        /// For C:\data\p.zip it tries C:\data\p (Cleaned).zip, then p (Cleaned) - 2.zip, p
        /// (Cleaned) - 3.zip and so on until a name is free; count 1 adds no suffix.
        /// </summary>
        private string CreateTargetFileName(string filename, int count = 1) {

            var fileInfo = new FileInfo(filename);
            var suffix = count < 2 ? string.Empty : $" - {count}";
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filename);
            var targetName = Path.Combine(fileInfo.Directory.ToString(), $"{fileNameWithoutExtension} (Cleaned){suffix}{fileInfo.Extension}");
            while (File.Exists(targetName)) {
                return CreateTargetFileName(filename, ++count);
            }
            return targetName;
        }
    }
}
