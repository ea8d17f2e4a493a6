/*
 * Picks a KNX project reader by reading the schema version from the project's 0.xml, which may sit
 * inside a nested zip. Create makes two attempts: the first uses securePassword and expects a
 * CryptographicException when it fails, the second uses password and expects an
 * InvalidFormatException. A numeric version below 20 resolves the keyed factory "AllSchemaUpTo14",
 * any other number resolves "AllSchemaFromAndBeyond20", and a non-numeric version gives a factory
 * that returns null.
 */
using System;
using System.IO;
using System.Linq;

using log4net;

using Autofac;

using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Logging;

using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.Readers;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    internal class KnxProjReaderFactory : IKnxProjReaderFactory
    {
        private readonly IComponentContext registrations;
        private readonly IKnxProjSchemaVersionRetriever knxProjSchemaVersionRetriever;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(KnxProjReaderFactory));

        public KnxProjReaderFactory(IComponentContext registrations, IKnxProjSchemaVersionRetriever schemaVersionRetriever)
        {
            this.knxProjSchemaVersionRetriever = schemaVersionRetriever;
            this.registrations = registrations;
        }



        /// <summary>
        /// secure comes back true only when the first attempt gives a reader and securePassword is
        /// not empty. The result is null when neither attempt gives a numeric version.
        /// </summary>
        public IKnxProjReader Create(out bool secure, string filePath, string password = "", string securePassword = "")
        {
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
				// Internally the password check gets called. If the securePassword is not provided the method will return null.
                var version = this.GetVersionFromEntries(filePath, stream, secure: true, securePassword);
                if (version != null)
                {
                    // The reader gets only the file path; it reopens the file itself when it is
                    // asked for group addresses.
                    var reader = this.CreateFromSchemaVersion(version)(filePath);
                    if (reader != null)
                    {
                        secure = string.IsNullOrEmpty(securePassword) == false;
                        return reader;
                    }
                }

                var versionUnsecure = this.GetVersionFromEntries(filePath, stream, secure: false, password);

                if (versionUnsecure != null)
                {
                    var reader = this.CreateFromSchemaVersion(versionUnsecure)(filePath);
                    if (reader != null)
                    {
                        secure = false;
                        return reader;
                    }
                }

                secure = false;
                return null;
            }
        }


        internal Func<string, IKnxProjReader> CreateFromSchemaVersion(string schemaVersion)
        {
            // For example "14" resolves the older reader and "20" or "21" the newer one. The
            // retriever's "not found" message does not parse and so ends in a null reader.
            if (int.TryParse(schemaVersion, out int schemaversion))
            {
                if (schemaversion < 20)
                {
                    return registrations.ResolveKeyed<Func<string, IKnxProjReader>>("AllSchemaUpTo14");
                }

                return registrations.ResolveKeyed<Func<string, IKnxProjReader>>("AllSchemaFromAndBeyond20");
            }

            return (filePath) => null;
        }

        private string GetVersion(IArchiveEntry entry, string filePath, bool secure, string password = "")
        {
            // Nested zips are copied into memory and searched recursively, with the same secure
            // flag and password.
            if (entry.Key.EndsWith(".zip"))
            {
                using (Stream stream = new MemoryStream())
                {
                    entry.WriteTo(stream);
                    stream.Position = 0;
                    var version = this.GetVersionFromEntries(filePath, stream, secure, password);
                    if (version != null && !string.IsNullOrEmpty(version))
                    {
                        return version;
                    }
                }
            }
            else
            {
                // Only an entry named 0.xml, in any folder and any letter case, is asked for the
                // version.
                string fileName = new FileInfo(entry.Key).Name;
                if (fileName.ToLowerInvariant().Equals("0.xml"))
                {
                    try
                    {
                        return this.knxProjSchemaVersionRetriever.Get(entry.OpenEntryStream(), filePath);
                    }
                    catch (Exception e)
                    {
                        // Only the exception type expected for the current attempt counts as a
                        // missing password and gives null; any other exception propagates out of
                        // Create.
                        if ((secure && e is CryptographicException) ||
                            (!secure && e is InvalidFormatException))
                        {
                            Log.Debug($"Failed to load project '{filePath}' because of missing password.");
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            return null;
        }

        private string GetVersionFromEntries(string filePath, Stream stream, bool secure, string password = "")
        {
            var readerOptions = new ReaderOptions()
            {
                Password = password
            };

            using (var archive = ZipArchive.Open(stream, readerOptions))
            {
                // Entries are checked lazily and the search stops at the first non-empty result. A
                // non-empty "not found" message from the retriever also ends the search.
                var schemaVersion = archive.Entries.Select(entry => this.GetVersion(entry, filePath, secure, password)).FirstOrDefault(result => !string.IsNullOrEmpty(result));
                return schemaVersion;
            }
        }
    }
}
