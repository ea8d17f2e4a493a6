using System.Text.RegularExpressions;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    /// <summary>
    /// Replaces the content of the commissioning snapshots of a project: they are project archives
    /// encrypted with the project password.
    /// </summary>
    internal class CommissioningSnapshotsSecretModelDataEraser : IEraser
    {
        private static readonly Regex Match =
            new Regex(@"^" + QualifiedNames.Projects + $@"/{Constants.GuidFileExpression}/(?:.+/)?" +
                      QualifiedNames.CommissioningSnapshots + @"/[^/]+$");

        /// <summary>
        /// Only binary entries are erased; the snapshot's .xml entity stays.
        /// </summary>
        public bool CanErase(string fullFileName)
        {
            return !fullFileName.EndsWith(".xml") && Match.IsMatch(fullFileName);
        }

        public void Execute(IZipArchiveEntry copiedEntry)
        {
            ((IFileArchiveEntry)copiedEntry).SetContent(FileModelConstants.DefaultNonNullData);
        }
    }
}
