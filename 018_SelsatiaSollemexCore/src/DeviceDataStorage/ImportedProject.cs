/*
 * Immutable result of a project import: a status, the downloaded project stream and a name suffix.
 * Instances are created only through the nested factory, which the download service calls.
 */
namespace Selsatia.Sollemex.Core.DeviceDataStorage
{
    using System.IO;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Projects;

    internal class ImportedProject : IImportedProject
    {
        public ImportedProjectStatus ImportStatus { get; private set; }

        public Stream ProjectZipStream { get; private set; }

        public string NameSuffix { get; private set; }

        internal class ImportedProjectFactory : IImportedProjectFactory
        {
            /// <summary>
            /// A failure never carries a stream, and its suffix is empty rather than null.
            /// </summary>
            public IImportedProject CreateUnsuccessfulResult(ImportedProjectStatus failureStatus = ImportedProjectStatus.None)
            {
                return new ImportedProject
                                {
                                    ProjectZipStream = null,
                                    ImportStatus = failureStatus,
                                    NameSuffix = string.Empty
                                };
            }

            /// <summary>
            /// Values pass through unchanged, so nameSuffix may be null when the store date was not
            /// parseable.
            /// </summary>
            public IImportedProject CreateSuccessfulResult(ImportedProjectStatus successStatus, Stream zipSteam, string nameSuffix)
            {
                return new ImportedProject
                {
                    ProjectZipStream = zipSteam,
                    ImportStatus = successStatus,
                    NameSuffix = nameSuffix
                };
            }
        }
    }
}
