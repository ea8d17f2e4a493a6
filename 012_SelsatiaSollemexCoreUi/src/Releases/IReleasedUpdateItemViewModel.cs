/*
 * One entry in a list of released updates. It carries name, type, URL, variation name, an
 * application-release flag, the downloadable package model and a download progress. It also offers
 * commands to run the download, open the download center and show release notes.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Ui.Releases
{
    public interface IReleasedUpdateItemViewModel
    {
        RelayCommand RunDownloadCommand { get; }

        string Name { get; set; }

        string Type { get; set; }

        /// <summary>
        /// Version and DisplayVersion are set independently, so nothing in this contract keeps them
        /// in step.
        /// </summary>
        Version Version { get; set; }

        string DisplayVersion { get; set; }

        string Url { get; set; }

        string VariationName { get; set; }

        bool IsApplicationRelease { get; set; }

        IDownloadablePackage PackageModel { get; set; }

        IProgress DownloadProgress { get; set; }

        RelayCommand NavigateToObvobexDownloadCenter { get; }

        RelayCommand ShowReleaseNotesCommand { get; }
    }
}
