/*
 * Presents one downloadable release entry and runs its three actions: opening release notes,
 * opening a download page and downloading the package. The download command awaits the package
 * service while it reports into the injected progress object. It raises DownloadRunning for the
 * length of the call and reports success or failure through the result notifier. The other two
 * commands pass a URL to the injected process starter. IsApplicationRelease decides which release
 * note service method supplies the release-note URL.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
namespace Selsatia.Sollemex.Core.Ui.Releases {
    using Exception = System.Exception;
    public class ReleasedUpdateItemViewModel : NotifyBindableBase, IReleasedUpdateItemViewModel{
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ReleasedUpdateItemViewModel));
        private readonly IProcess process;
        private readonly IDownloadPackageService downloadPackageService;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IReleaseNoteService releaseNoteService;

        public ReleasedUpdateItemViewModel(IReleaseNoteService releaseNoteService, IProcess process, IProgress progress, IDownloadPackageService downloadPackageService, IAsyncResultNotifier asyncResultNotifier){
            DownloadProgress = progress;
            this.process = process;
            this.downloadPackageService = downloadPackageService;
            this.asyncResultNotifier = asyncResultNotifier;
            this.releaseNoteService = releaseNoteService;
            // The async lambda lets the command start the download without waiting for it.
            // RunDownload turns a failed or thrown package download into an error notification.
            RunDownloadCommand = new RelayCommand(async _ => await RunDownload()); 
            ShowReleaseNotesCommand = new RelayCommand(ShowReleaseNotes); 
            NavigateToObvobexDownloadCenter = new RelayCommand(param => OpenObvobexDownloadCenter()); 
        }

        /// <summary>
        /// Chooses the release-note source in ShowReleaseNotes: true builds the URL from Version,
        /// false passes PackageModel.
        /// </summary>
        public bool IsApplicationRelease{ get; set; }
        public IDownloadablePackage PackageModel{ get; set; }
        public IProgress DownloadProgress{ get { return Get<IProgress>(); } set { Set(value); } }
        public RelayCommand RunDownloadCommand{ get; }
        public RelayCommand NavigateToObvobexDownloadCenter{ get; }
        public RelayCommand ShowReleaseNotesCommand{ get; }
        public string Name{ get; set; }
        public string Type{ get; set; }
        public Version Version{ get; set; }
        public string DisplayVersion{ get; set; }
        public string Url{ get; set; }
        public string VariationName{ get; set; }

        public bool DownloadRunning { get { return Get<bool>(); } set { Set(value); } }

        private void ShowReleaseNotes(object obj){
            // For an application release Version must be set, because its short string forms the
            // URL; any other release passes the package model instead.
            process.Start(IsApplicationRelease ? releaseNoteService.GetObvobexReleaseNoteUrl(Version.ToShortString()) : releaseNoteService.GetPackageReleaseNoteUrl(PackageModel));
        }
        private async Task RunDownload(){
            DownloadRunning = true;
            try{
                // ConfigureAwait(true) resumes on the captured context, so the notifications and
                // the DownloadRunning reset run where the command started. CancellationToken.None
                // means the download cannot be cancelled from this item.
                var downloadedPackageFile = await downloadPackageService.GetPackage(PackageModel, CancellationToken.None, DownloadProgress).ConfigureAwait(true);
                // A null file counts as a failure and leads to the same error message as a thrown
                // exception.
                if (downloadedPackageFile != null){
                    asyncResultNotifier.Notify(string.Format(Resources.Resources.ReleasedUpdatesRunDownloadSucceeded, PackageModel.Name, PackageModel.FirmwareVersion.ToThreeSegmentsVersionString()), InfoMessageEventLevel.Success);
                    return;
                }

                asyncResultNotifier.Notify(string.Format(Resources.Resources.ReleasedUpdatesRunDownloadFailed, PackageModel.Name, PackageModel.FirmwareVersion.ToThreeSegmentsVersionString()), InfoMessageEventLevel.Error);
            }
            catch (Exception exception){
                asyncResultNotifier.Notify(string.Format(Resources.Resources.ReleasedUpdatesRunDownloadFailed, PackageModel.Name, PackageModel.FirmwareVersion.ToThreeSegmentsVersionString()), InfoMessageEventLevel.Error);
                // The exception details go only to the log; the user sees the generic failure text
                // with package name and three-segment firmware version.
                Log.ErrorFormat("Download package failed with: {0}", exception);
            }finally{
                // Runs after success, a null result and an exception alike, so the running flag is
                // cleared on every path.
                DownloadRunning = false;
            }
        }

        private void OpenObvobexDownloadCenter(){
            process.Start(Url);
        }
    }
}
