/*
 * Upgrades imported entries to the next format by correcting the file names of device-association
 * entries. Where a name contains the project-parts collection text, the typed-elements text in it
 * is replaced with the locations text, in place through SetFileName. Any exception becomes a
 * Failed result carrying its message.
 */
namespace Selsatia.Sollemex.Core.Import
{
    using Contracts.Import;
    using Interfaces.Import;
    using System;
    using System.Collections.Generic;
    using Universal.Converter;
    using Universal.Types;
    using CollectionType = Selsatia.Sollemex.Core.Contracts.Utilities.CollectionId;

    public class MajorChangeHandler33To34 : IMajorChangeHandler
    {
        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            var fixDeviceAssociationFileNameResult = FixDeviceAssociationFileName(entries);
            if (fixDeviceAssociationFileNameResult != null && fixDeviceAssociationFileNameResult.Status != MajorChangeResultStatus.Success)
            {
                return fixDeviceAssociationFileNameResult;
            }

            return new MajorChangeResult { Status = MajorChangeResultStatus.Success, Message = string.Empty };
        }

        /// <summary>
        /// Text forms of the qualified names as produced by QualifiedNameConverter, computed once
        /// and matched against file names.
        /// </summary>
        private static readonly string TypedElements = new QualifiedNameConverter().ConvertToString(QualifiedName.TypedElements);

        private static readonly string Locations = new QualifiedNameConverter().ConvertToString(QualifiedName.Locations);

        private static readonly string ProjectParts = new QualifiedNameConverter().ConvertToString(QualifiedName.ProjectParts);

        private static MajorChangeResult FixDeviceAssociationFileName(IEnumerable<IEntry> entries)
        {
            try
            {
                foreach (var entry in entries)
                {
                    if (entry.CollectionMatches(CollectionType.DeviceAssociations) && entry.FileName.Contains(ProjectParts))
                    {
                        // Replace swaps every occurrence; a name that contains the project-parts
                        // text but no typed-elements text keeps the same value.
                        entry.SetFileName(entry.FileName.Replace(TypedElements, Locations));
                    }
                }
            }
            catch (Exception exception)
            {
                return new MajorChangeResult { Status = MajorChangeResultStatus.Failed, Message = exception.Message };
            }

            return new MajorChangeResult { Status = MajorChangeResultStatus.Success };
        }
    }
}
