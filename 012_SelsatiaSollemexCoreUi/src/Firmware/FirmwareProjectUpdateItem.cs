/*
 * Pairs one package's information with the progress object tracking its update; both values are
 * fixed by the constructor and exposed read-only.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    public class FirmwareProjectUpdateItem : IFirmwareProjectUpdateItem
    {
        public FirmwareProjectUpdateItem(IPackageInformation package, IProgress progress)
        {
            Package = package;
            Progress = progress;
        }

        public IPackageInformation Package { get; }
        public IProgress Progress { get; }
    }
}
