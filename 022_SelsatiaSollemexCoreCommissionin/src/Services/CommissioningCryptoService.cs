/*
 * Opens a project archive held in a MemoryStream and encrypts or decrypts its entries with a
 * password, returning a result object instead of throwing. Both directions rewind the stream and
 * build an entry collection from it through the injected factory. They then process the matching
 * binary entries through the file cryptography service, pass the collection to the entry
 * encryption service, and call Save. The parameterless overloads use the cached project password.
 * Failures are captured in the result and only surface as an exception when the caller asks for
 * the resulting stream.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;

namespace Selsatia.Sollemex.Core.Commissioning.Services
{
    internal class CommissioningCryptoService : ICommissioningCryptoService
    {
        #region Private Fields
        /// <summary>
        /// Shared converter that turns an entry's Collection string into a QualifiedName for the
        /// comparison in EntryNeedsDecryption.
        /// </summary>
        private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(QualifiedName));
        private readonly Func<MemoryStream, IEntries> createZipEntries;
        private readonly IBinaryFileCryptographyService cryptoService;
        private readonly IProjectPasswordService passwordService;
        private readonly IEntryEncryptionService entryEncryptionService;
        #endregion

        #region Public Constructors
        public CommissioningCryptoService(
          Func<MemoryStream, string, IEntries> createZipEntries,
          IBinaryFileCryptographyService cryptoService,
          IProjectPasswordService passwordService,
          IEntryEncryptionService entryEncryptionService)
        {
            this.cryptoService = cryptoService;
            this.passwordService = passwordService;
            this.entryEncryptionService = entryEncryptionService;
            var temporaryFileName = "CommissioningCryptoService";
            // The lambda captures the fixed name, so every entry collection this service creates
            // is given the same name string.
            this.createZipEntries = memStream => createZipEntries(memStream, temporaryFileName);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Uses the cached password, which is null when no password service was injected.
        /// </summary>
        public ICommissioningCryptoResult Decrypt(MemoryStream obvobexProjectStream)
        {
            return Decrypt(obvobexProjectStream, GetPassword());
        }

        public ICommissioningCryptoResult Encrypt(MemoryStream obvobexProjectStream)
        {
            return Encrypt(obvobexProjectStream, GetPassword());
        }

        /// <summary>
        /// Binary entries are decrypted before the entry encryption service runs, the reverse of
        /// the order in Encrypt. Any exception is stored in the result and flagged as a decryption
        /// failure, including the one raised when the stream is null.
        /// </summary>
        public ICommissioningCryptoResult Decrypt(MemoryStream obvobexProjectStream, SecureString password)
        {
            var result = new Result();
            try
            {
                IEntries zipEntries = CreateZipEntries(obvobexProjectStream);
                DecryptBinaryEntries(zipEntries, password);
                entryEncryptionService.DecryptEntries(zipEntries, password);
                zipEntries.Save();
                // The result keeps the caller's own stream instance; GetResultStream copies it
                // later.
                result.SetStream(obvobexProjectStream);
            }
            catch (Exception e)
            {
                result.SetException(e, false);
            }
            return result;
        }

        public ICommissioningCryptoResult Encrypt(MemoryStream obvobexProjectStream, SecureString password)
        {
            var result = new Result();
            // A null stream is skipped without error, so the result holds neither a stream nor an
            // exception and GetResultStream returns null.
            if (obvobexProjectStream != null)
            {
                try
                {
                    IEntries zipEntries = CreateZipEntries(obvobexProjectStream);
                    EncryptBinaryEntries(zipEntries, password);
                    entryEncryptionService.EncryptEntries(zipEntries, password);
                    zipEntries.Save();
                    result.SetStream(obvobexProjectStream);
                }
                catch (Exception e)
                {
                    result.SetException(e, true);
                }
            }
            return result;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Selects entries by converting their Collection to a QualifiedName and comparing it with
        /// the device-binaries name; it is used for both encryption and decryption.
        /// </summary>
        private static bool EntryNeedsDecryption(IEntry entry)
        {
            return QualifiedName.ComProgrammingWizardDeviceBinaries.Equals(Converter.ConvertFromString(entry.Collection));
        }

        private void DecryptBinaryEntries(IEntries zipEntries, SecureString password)
        {
            // Only entries that both match the collection and are binary entries are processed
            // here; all other entries are left to the entry encryption service.
            foreach (var binaryEntry in zipEntries.ImportEntries.Where(EntryNeedsDecryption).OfType<IBinEntry>())
            {
                Decrypt(binaryEntry, password);
            }
        }

        private void EncryptBinaryEntries(IEntries zipEntries, SecureString password)
        {
            foreach (var binaryEntry in zipEntries.ImportEntries.Where(EntryNeedsDecryption).OfType<IBinEntry>())
            {
                Encrypt(binaryEntry, password);
            }
        }

        private void Decrypt(IBinEntry encrypted, SecureString password)
        {
            // Empty binary entries are skipped, so this path never hands an entry without content
            // to the crypto service.
            if (!encrypted.IsEmpty)
            {
                cryptoService.Decrypt(encrypted, password);
            }
        }

        private void Encrypt(IBinEntry encrypted, SecureString password)
        {
            if (!encrypted.IsEmpty)
            {
                cryptoService.Encrypt(encrypted, password);
            }
        }

        private SecureString GetPassword()
        {
            return passwordService?.GetCachedPassword();
        }

        private IEntries CreateZipEntries(MemoryStream obvobexProjectStream)
        {
            // Rewinds so the factory reads the archive from the start, even if the caller left the
            // position at the end after writing.
            obvobexProjectStream.Position = 0;
            return createZipEntries.Invoke(obvobexProjectStream);
        }
        #endregion

        #region Private Classes

        /// <summary>
        /// Holds either the processed stream or the captured exception, together with the direction
        /// the exception came from.
        /// </summary>
        private class Result : ICommissioningCryptoResult
        {
            #region Public Properties
            public Exception Exception { get; set; }
            private MemoryStream Stream { get; set; }
            private Boolean DuringEncryption { get; set; }
            #endregion

            #region Public Methods
            public void SetException(Exception e, bool duringEncryption)
            {
                Exception = e;
                DuringEncryption = duringEncryption;
            }

            public void SetStream(MemoryStream decryptedStream)
            {
                Stream = decryptedStream;
            }

            /// <summary>
            /// Throws when an exception was captured, wrapping it with a message that names
            /// encryption or decryption. Otherwise it returns a new MemoryStream built from
            /// ToArray, which copies the whole buffer regardless of Position, so the caller gets an
            /// independent stream at position 0. Returns null if neither was set.
            /// </summary>
            public MemoryStream GetResultStream()
            {
                if (Exception != null)
                {
                    throw new CommissioningCryptoException($"Exception during {(DuringEncryption ? "encryption" : "decryption")} occurred. See inner exception for more details", Exception);
                }
                else if (Stream != null)
                {
                    return new MemoryStream(Stream.ToArray());
                }
                return null;
            }
            #endregion
            /// <summary>
            /// Nested privately inside Result, so code outside can only catch it as a general
            /// Exception.
            /// </summary>
            private class CommissioningCryptoException : Exception
            {
                #region Public Constructors
                public CommissioningCryptoException() : base()
                {
                }

                public CommissioningCryptoException(string message) : base(message)
                {
                }

                public CommissioningCryptoException(string message, Exception innerException) : base(message, innerException)
                {
                }

                protected CommissioningCryptoException(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }
                #endregion
            }
        }
        #endregion
    }
}
