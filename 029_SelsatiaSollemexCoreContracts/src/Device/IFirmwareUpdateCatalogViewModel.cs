/*
 * Read-only view of one firmware package for display: its version, variation and suffix sort
 * index, compatibility, download and selectable flags, and download size and minimum Obvobex
 * version as text, plus the system type.
 */
using System;

using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    ///     One catalog entry of the firmware catalog button
    /// </summary>
    public interface IFirmwareUpdateCatalogViewModel
    {
        IPackageInformation Model { get; }

        int SuffixSortIndex { get; }

        string Variation { get; }

        Version FirmwareVersion { get; }

        string HintText { get; }

        bool IsCompatible { get; }

        bool IsDownloadable { get; }

        bool IsSelectable { get; }

        string DownloadSize { get; }

        string ObvobexMinVersion { get; }

        SystemTypeEnum SystemType { get; }
    }
}
