/*
 * Turns a knxproj file into group address models in the current project, replacing every existing
 * one. Execute derives a password key and asks the reader factory for a reader. Decryption or
 * format failures during that step become a PasswordWrong result. The reader's group addresses
 * then get default datapoint types where they have none, and are fully read before any repository
 * is opened. PerformGroupAddressImport then works in one repository: it deletes all existing group
 * address models, produces new ones, stores the file's group address style and saves everything as
 * one change-log entry named after the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;
using Selsatia.Sollemex.Universal.Logging;

using Prism.Events;

using SharpCompress.Common;

using GroupAddressStyleEnum = Selsatia.Sollemex.Core.Contracts.Projects.GroupAddressStyleEnum;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    /// <summary>
    /// Imports knxproj file contents into Sollemex and creates the corresponding group address entries
    /// </summary>
    public class KnxProjImport : IKnxProjImport
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(KnxProjImport));

        /// <summary>
        /// Fixed salt for the key derivation in ConvertToSecure; changing it changes every derived
        /// password and therefore which encrypted projects can be opened.
        /// </summary>
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("21.project.ets.knx.org");

        /// <summary>
        /// Builds a model producer bound to the repository of the current import, so the models it
        /// creates are tied to that repository.
        /// </summary>
        private readonly Func<IRepository, IGroupAddressInformationProducer> createGroupAddressInformationProducer;

        /// <summary>
        /// Returns the group address models currently known; it is invoked on each import, so the
        /// deletions in RemoveAllGroupAddressInformation see the state at that moment.
        /// </summary>
        private readonly Func<IGroupAddressInformationDictionary> getAllGroupAddressModels;

        private readonly ICurrentProjectProvider projectProvider;
        private readonly IRepositoryFactory repositoryFactory;

        private readonly IKnx2GdsTypeMapper typeMapper;
        private readonly IKnxProjReaderFactory knxReaderFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="KnxProjImport" /> class.
        /// </summary>
        public KnxProjImport(IKnxProjReaderFactory knxReaderFactory, Func<IRepository, IGroupAddressInformationProducer> createGroupAddressInformationProducer,
            Func<IGroupAddressInformationDictionary> createGroupAddressInformationDictionary,
            IRepositoryFactory repositoryFactory, ICurrentProjectProvider projectProvider, IKnx2GdsTypeMapper typeMapper)
        {
            this.projectProvider = projectProvider;
            this.typeMapper = typeMapper;

            this.repositoryFactory = repositoryFactory;
            getAllGroupAddressModels = createGroupAddressInformationDictionary;
            this.createGroupAddressInformationProducer = createGroupAddressInformationProducer;
            this.knxReaderFactory = knxReaderFactory;
        }

        /// <summary>
        /// Executes the import of the knx proj file.
        /// </summary>
        /// <param name="knxFileName">Name of the knx file.</param>
        /// <param name="password">contains the optional password for the selected file</param>
        public KnxProjImportResult Execute(string knxFileName, string password = "")
        {
            // The derived key is computed before the reader exists because the factory receives
            // both the plain and the derived password.
            var securePassword = ConvertToSecure(password);
            IKnxProjReader reader;
            bool isEncrypted;

            try
            {
                // The factory reports through isEncrypted which of the two passwords the reader
                // must later get for reading group addresses.
                reader = knxReaderFactory.Create(out isEncrypted, knxFileName, password, securePassword);
            }
            catch (Exception e)
            {
                // Only these two SharpCompress errors count as a wrong password; any other failure
                // is rethrown with its stack intact, and failures after the reader is created are
                // not mapped here.
                if (e is SharpCompress.Common.CryptographicException or InvalidFormatException)
                    return new KnxProjImportResult { PasswordWrong = true };

                throw;
            }

            // ToList forces the whole read, including the default type filling, before the
            // repository is created, so a read error leaves the project unchanged.
            var knxProjGroupAddresses = CreateKnxProjGroupAddresses(reader, isEncrypted ? securePassword : password).ToList();

            // The style is read from the reader only now because the reader sets it while scanning
            // the archive during the enumeration above.
            return PerformGroupAddressImport(knxFileName, knxProjGroupAddresses, reader.GroupAddressStyle);
        }

        internal KnxProjImportResult PerformGroupAddressImport(string undoRedoEntryName,
            IEnumerable<KnxProjGroupAddress> knxProjGroupAddresses, GroupAddressStyleEnum groupAddressStyle)
        {
            // One repository covers deletion, creation, the style update and the save, so the
            // import is written as one change set; the repository is disposed on return.
            using var repository = repositoryFactory.CreateRepository();
            // Create new database entries
            var removeResult = PerformImport(knxProjGroupAddresses, repository);

            SetGroupAddressStyle(groupAddressStyle, repository);

            // Produced models are added to the repository here, after PerformImport has already
            // queued every old model for deletion.
            foreach (var groupAddressModel in removeResult.ImportedGroupAddressModels)
            {
                repository.Create(groupAddressModel);
            }

            // The change-log entry takes only the last path segment, e.g. C:\proj\house.knxproj
            // gives house.knxproj.
            repository?.SaveChanges("ChangeLogKnxGroupAddressImportMessage", new[] { new LocalizationElement(new DirectoryInfo(undoRedoEntryName).Name, false) });

            Log.InfoFormat("Imported knxproj [File:{0}, changes:[newGA:{1}, removedGA:{2}, updatedGA:{3}, nameChangedDP:{4}, typeChangedDP:{5}]",
                           undoRedoEntryName, removeResult.ImportedGroupAddressModels.Count(), removeResult.RemovedGroupAddresses,
                           removeResult.UpdatedGroupAddresses, removeResult.DataPointNamesChanged, removeResult.DatapointTypesChanged);

            return removeResult;
        }

        private string ConvertToSecure(string password)
        {
            // Null or empty passwords are returned unchanged. Otherwise PBKDF2 with SHA-256 runs
            // over the UTF-16 bytes of the password, with the fixed salt and 65536 iterations, and
            // gives 32 bytes, returned as a 44-character Base64 string.
            return string.IsNullOrEmpty(password) ? password : Convert.ToBase64String(new Rfc2898DeriveBytes(Encoding.Unicode.GetBytes(password), Salt, 65536, HashAlgorithmName.SHA256).GetBytes(32));
        }

        private IEnumerable<KnxProjGroupAddress> CreateKnxProjGroupAddresses(IKnxProjReader projReader, string password = "")
        {
            foreach (var knxProjGroupAddress in projReader.GetGroupAddresses(password))
            {
                // An address still without a datapoint type after the reader's connector matching
                // gets a default chosen from its object size.
                if (string.IsNullOrEmpty(knxProjGroupAddress.DatapointTypeRefId))
                {
                    knxProjGroupAddress.DatapointTypeRefId = typeMapper.GetDefaultDatapointTypeRefIdByObjectSize(knxProjGroupAddress.ObjectSize);
                }

                // The iterator is lazy, so the mapping runs only while Execute enumerates it.
                yield return knxProjGroupAddress;
            }
        }

        private void RemoveAllGroupAddressInformation(KnxProjImportResult importResult, IRepository repository)
        {
            // Everything returned is deleted even if the new file contains the same addresses; the
            // import replaces the set and never merges it.
            var achoresAll = getAllGroupAddressModels.Invoke();

            var groupAddressesDeleted = 0;
            foreach (var groupAddressModel in achoresAll.Values)
            {
                repository.Delete(groupAddressModel);
                groupAddressesDeleted++;
            }

            // The count of queued deletions goes to the caller and into the import log.
            importResult.RemovedGroupAddresses = groupAddressesDeleted;
        }

        /// <summary>
        /// Performs the import.
        /// </summary>
        /// <param name="allProjGroupAddresses">Enumeration of all groupAddress elements in the Knxproj file</param>
        /// <param name="repository">The repository.</param>
        private KnxProjImportResult PerformImport(IEnumerable<KnxProjGroupAddress> allProjGroupAddresses,
                                                  IRepository repository)
        {
            var importResult = new KnxProjImportResult();
            // Existing models are removed first; the result object carries the deletion count on
            // to PerformGroupAddressImport.
            RemoveAllGroupAddressInformation(importResult, repository);

            var groupAddressProducer = createGroupAddressInformationProducer?.Invoke(repository);

            foreach (var groupAddress in allProjGroupAddresses)
            {
                // Each parsed group address is converted into a model and collected; the models
                // are added to the repository only later, in PerformGroupAddressImport.
                importResult.ImportedGroupAddressModels.Add(groupAddressProducer?.Create(groupAddress));
            }
            return importResult;
        }

        private void SetGroupAddressStyle(GroupAddressStyleEnum groupAddressStyle, IRepository repository)
        {
            // If the project has no KNX system settings, the style from the file is dropped
            // without notice and the import goes on.
            var systemSettingsModel = projectProvider.GetSystemSettings<IKnxSystemSettingsModel>();
            if (systemSettingsModel != null)
            {
                systemSettingsModel.GroupAddressStyle = groupAddressStyle;
                repository.Update(systemSettingsModel);
            }
        }
    }
}
