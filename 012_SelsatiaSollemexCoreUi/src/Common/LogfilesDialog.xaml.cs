/*
 * Code-behind that performs the UI work requested by LogfilesDialogViewModel's two events:
 * exporting recent log files into a user-chosen archive, and zipping the current log to attach it
 * to a MAPI mail. Both handlers are subscribed in the constructor before InitializeComponent runs.
 * The export runs on the UI thread, while the mail is prepared on a separate STA thread that reads
 * the log path from a field set just before that thread starts.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Microsoft.Win32;

namespace Selsatia.Sollemex.Core.Ui.Common
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for LogfilesDialog.xaml
    /// </summary>
    public partial class LogfilesDialog
    {
        /// <summary>
        /// Written on the UI thread in OnSendPerEmail and read by SendPerEmail on the worker
        /// thread, which starts after the write.
        /// </summary>
        private string logFileName;

        public LogfilesDialog()
        {
            // Requires Application.Current.MainWindow to be set before this dialog is constructed.
            Icon = Application.Current.MainWindow.Icon;
            DataContext = new LogfilesDialogViewModel();
            RegisterToOpenSaveFileDialog();
            RegisterToSendPerMail();
            InitializeComponent();
        }

        private void RegisterToOpenSaveFileDialog()
        {
            ((LogfilesDialogViewModel)DataContext).OpenSaveFileDialog += OnSaveFileDialogEvent;
        }

        private void RegisterToSendPerMail()
        {
            ((LogfilesDialogViewModel)DataContext).OpenEmailClient += OnSendPerEmail;
        }

        private void OnSaveFileDialogEvent(object sender, EventArgs args)
        {
            LogfilesDialogViewModel viewModel = (LogfilesDialogViewModel)DataContext;
            SaveFileDialog dialog = new SaveFileDialog { DefaultExt = ".gpalog" };
            dialog.Filter = $"{Selsatia.Sollemex.Resources.Resources.ObvobexProjectLogs}|*.{dialog.DefaultExt}";
            // Month and day are not zero-padded, so single-digit values give names such as "Log
            // Export <year>_3_5".
            dialog.FileName = $"Log Export {DateTime.Now.Date.Year}_{DateTime.Now.Date.Month}_{DateTime.Now.Date.Day}";

            if (dialog.ShowDialog() == true)
            {
                // SaveLogFiles writes to ZipDestinationFileName, so it has to be set before that
                // call.
                viewModel.ZipDestinationFileName = dialog.FileName;

                try
                {
                    // Packs the 50 newest log files, as selected by SaveLogFiles.
                    viewModel.SaveLogFiles(50);
                }
                catch (Exception)
                {
                    // Any failure is replaced by a FileInUsageException with an empty message, the
                    // original exception is dropped and Explorer is not opened.
                    throw new FileInUsageException(string.Empty);
                }

                // Open Explorer
                Process.Start("explorer.exe", "/select, " + dialog.FileName);
            }
        }

        /// <summary>
        /// The send per email.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnSendPerEmail(object sender, EventArgs e)
        {
            LogfilesDialogViewModel viewModel = (LogfilesDialogViewModel)DataContext;
            logFileName = viewModel.LogfileName;

            // If not in a new thread, the Outlook message will only be modal. The thread is valid MS: http://msdn.microsoft.com/en-us/library/microsoft.office.interop.outlook.application.aspx
            var queue = new Thread(SendPerEmail);
            // The worker thread is marked STA before Start because the apartment state can only be
            // set on a thread that has not started yet.
            queue.SetApartmentState(ApartmentState.STA);
            queue.Start();
        }

        private void SendPerEmail()
        {
            // The archive is created beside the log file, named "Log.zip" by default.
            var filePath = Path.GetDirectoryName(logFileName) + "\\Log.zip";

            var counter = 1;
            // If "Log.zip" and "Log1.zip" already exist, the loop tries "Log1.zip" and then
            // settles on "Log2.zip".
            while (File.Exists(filePath))
            {
                filePath = string.Format(Path.GetDirectoryName(logFileName) + "\\Log{0}.zip", counter.ToString(CultureInfo.InvariantCulture));
                counter++;
            }

            using (ZipArchive file = ZipFile.Open(filePath, ZipArchiveMode.Create))
            {
                file.CreateEntryFromLogFile(logFileName, Path.GetFileName(logFileName));
            }

            var mapi = new MAPI();
            mapi.AddAttachment(filePath);
            mapi.AddRecipientTo("log-support@vendor.example");
            mapi.SendMailPopup("GPT Log", string.Empty);
            // The temporary archive is removed once SendMailPopup returns, so no copy remains in
            // the log folder.
            File.Delete(filePath);
        }
    }
}
