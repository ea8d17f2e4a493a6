/*
 * Backs a log file dialog. On construction it reads the current process's client log into
 * LogFileContent, and it can pack that log, or the newest files of the log folder, into a zip
 * archive at ZipDestinationFileName. Its export and e-mail commands only raise the
 * OpenSaveFileDialog and OpenEmailClient events, leaving dialog and mail handling to subscribers.
 * Each command's CanExecute checks whether there is log text to export or a registered mail
 * client. ZipDestinationFileName has to be set before either save method runs.
 */
using System.Linq;
using System.Reflection;
namespace Sollemex.LegacyModule.Common.ViewModel
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;

    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Extensions;

    using log4net;

    using Microsoft.Win32;

    public class LogfilesDialogViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string logFileContent;
        private string fileName;
        private RelayCommand exportLogfileCommand;
        private RelayCommand sendEmailCommand;

        public LogfilesDialogViewModel()
        {
            // The log is read only once, here; later changes to the log file are not picked up.
            this.ReadLogFileContent();
        }

        public event SaveFileDialogEvent OpenSaveFileDialog;

        public event OpenEmailClientEvent OpenEmailClient;

        public string LogFileContent
        {
            get
            {
                return this.logFileContent;
            }

            // Assignments are discarded; the value changes only through ReadLogFileContent.
            set
            {
            }
        }

        public RelayCommand ExportLogfileCommand
        {
            get
            {
                return this.exportLogfileCommand
                       ?? (this.exportLogfileCommand =
                           new RelayCommand(param => this.TriggerExportLogFileEvent(), param => this.CanExportLogFile()));
            }
        }

        public RelayCommand SendEmailCommand
        {
            get
            {
                return this.sendEmailCommand
                       ?? (this.sendEmailCommand =
                           new RelayCommand(param => this.TriggerSendMailEvent(), param => this.CanOpenEmailClient()));
            }
        }

        public string LogfileName
        {
            get
            {
                // An empty result is not kept as final: while the file is missing, each read
                // rebuilds the path and checks the disk again.
                if (string.IsNullOrEmpty(this.fileName))
                {
                    // For process id 4242 this yields the log folder path followed by
                    // clientLog-4242.txt.
                    this.fileName = GetLogFolderName() + "clientLog-" + Process.GetCurrentProcess().Id + ".txt";

                    if (!File.Exists(this.fileName))
                    {
                        this.fileName = string.Empty;
                    }
                }

                return this.fileName;
            }
        }

        public string ZipDestinationFileName { get; set; }

        public void SaveZipLogfile()
        {
            // ZipFile.Open in Create mode fails when the file already exists, so any old archive
            // is deleted first.
            if (File.Exists(this.ZipDestinationFileName))
            {
                File.Delete(this.ZipDestinationFileName);
            }

            using (ZipArchive archive = ZipFile.Open(this.ZipDestinationFileName, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromLogFile(this.LogfileName, Path.GetFileName(this.LogfileName));
            }
        }

        public void SaveLogFiles(int amount)
        {
            string pathToLogFiles = GetLogFolderName();
            // Files are sorted newest first by creation time, names containing "Xaml"
            // (case-sensitive) are dropped, and only then are amount files taken; an amount of
            // zero or less gives an empty archive.
            var files = new DirectoryInfo(pathToLogFiles).GetFiles().OrderByDescending(p => p.CreationTime).Where(fi=>false==fi.Name.Contains("Xaml")).Take(amount);
            if (File.Exists(this.ZipDestinationFileName))
            {
                File.Delete(this.ZipDestinationFileName);
            }
            using (ZipArchive archive = ZipFile.Open(this.ZipDestinationFileName, ZipArchiveMode.Create))
            {
                 foreach (var logfile in files)
                {
                archive.CreateEntryFromLogFile(logfile.FullName, logfile.Name);
                }
            }
        }

        private static string GetLogFolderName()
        {
            // Ends in a backslash because callers append the file name directly.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Selsatia\\Selsatia Project Assistant\\Logging\\";
        }

        private bool CanOpenEmailClient()
        {
            // Returns true only if HKLM\SOFTWARE\Clients\Mail exists, its default value is
            // non-empty, and no process named fixmapi is running.
            var regKey = Registry.LocalMachine;
            var mailKey = regKey.OpenSubKey("SOFTWARE\\Clients\\Mail");

            if (mailKey != null)
            {
                var keyValue = (string)mailKey.GetValue(string.Empty);

                if (string.IsNullOrEmpty(keyValue))
                {
                    return false;
                }

                if (Process.GetProcessesByName("fixmapi").Length > 0)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        private bool CanExportLogFile()
        {
            // Export is possible only if the constructor managed to read non-empty log text.
            return !string.IsNullOrEmpty(this.LogFileContent);
        }

        private void TriggerExportLogFileEvent()
        {
            this.ExportLogFileCommandExcuted(this, new EventArgs());
        }

        private void TriggerSendMailEvent()
        {
            this.SendMailCommandExcuted(this, new EventArgs());
        }

        private void ExportLogFileCommandExcuted(object sender, EventArgs args)
        {
            // With no subscriber the command does nothing.
            if (this.OpenSaveFileDialog != null)
            {
                this.OpenSaveFileDialog(sender, args);
            }
        }

        private void SendMailCommandExcuted(object sender, EventArgs args)
        {
            if (this.OpenEmailClient != null)
            {
                this.OpenEmailClient(sender, args);
            }
        }

        private void ReadLogFileContent()
        {
            // The log is read through a copy next to it with the suffix copy4Content, which is
            // deleted again after reading; if LogfileName is empty the copy fails and the
            // exception is logged.
            var tmpFile = this.LogfileName + "copy4Content";

            if (File.Exists(tmpFile))
            {
                File.Delete(tmpFile);
            }

            try
            {
                File.Copy(this.LogfileName, tmpFile);

                if (File.Exists(tmpFile))
                {
                    using (var sr = new StreamReader(tmpFile))
                    {
                        this.logFileContent = sr.ReadToEnd();
                    }

                    File.Delete(tmpFile);
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the constructor still completes and
                // LogFileContent stays null.
                Log.Error(string.Format("Sollemex.ViewModels.LogfilesDialogViewModel {0}", ex));
            }
        }

        /// <summary>
        /// Both delegates have the EventHandler signature; the sender passed is this view model.
        /// </summary>
        public delegate void SaveFileDialogEvent(object sender, EventArgs args);

        public delegate void OpenEmailClientEvent(object sender, EventArgs args);
    }
}
