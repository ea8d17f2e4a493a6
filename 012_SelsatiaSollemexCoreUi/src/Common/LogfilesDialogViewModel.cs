/*
 * Supplies the log dialog's data and commands: it locates today's log file for the current
 * process, reads its content once at construction and exposes commands that only raise events,
 * leaving file dialogs and mail to the view. Export is enabled only when that content is
 * non-empty; mail is enabled when a default mail client is registered and no "fixmapi" process is
 * running. The view then sets ZipDestinationFileName and calls SaveLogFiles or SaveZipLogfile to
 * write the archive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Logging;
using Microsoft.Win32;
using log4net;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.Common
{
    using Exception = System.Exception;
    public class LogfilesDialogViewModel
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LogfilesDialogViewModel));
        /// <summary>
        /// Caches the resolved log path; an empty value means no file was found, which makes
        /// LogfileName try again on its next read.
        /// </summary>
        private string fileName;
        private RelayCommand exportLogfileCommand;
        private RelayCommand sendEmailCommand;

        public delegate void SaveFileDialogEvent(object sender, EventArgs args);
        public event SaveFileDialogEvent OpenSaveFileDialog;

        public delegate void OpenEmailClientEvent(object sender, EventArgs args);
        public event OpenEmailClientEvent OpenEmailClient;

        public string LogFileContent { get; private set; }

        public LogfilesDialogViewModel()
        {
            this.ReadLogFileContent();
        }

        public RelayCommand ExportLogfileCommand
        {
            get
            {
                if (this.exportLogfileCommand == null)
                {
                    // Created once on first access; the execute lambda ignores its parameter and
                    // only raises the event.
                    this.exportLogfileCommand = new RelayCommand(param => this.TriggerExportLogFileEvent(), param => this.CanExportLogFile());
                }

                return this.exportLogfileCommand;
            }
        }

        public RelayCommand SendEmailCommand
        {
            get
            {
                if (this.sendEmailCommand == null)
                {
                    this.sendEmailCommand = new RelayCommand(param => this.TriggerSendMailEvent(), param => this.CanOpenEmailClient());
                }

                return this.sendEmailCommand;
            }
        }

        public string LogfileName
        {
            get
            {
                // Reihen den absoluten Pfad zusammen
                if (string.IsNullOrEmpty(fileName))
                {
                    // With the process id 4120 the name is "clientLog-" followed by today's date
                    // in yyyyMMdd form and "-4120.txt", so there is one log file per process and
                    // day.
                    fileName = GetLogFolderName() + "clientLog-" + DateTime.Today.ToString("yyyyMMdd") + "-" + Process.GetCurrentProcess().Id.ToString() + ".txt";

                    if (!File.Exists(fileName))
                    {
                        // Resetting to empty, instead of keeping a path to a missing file, lets a
                        // later read pick the file up once it has been created.
                        fileName = string.Empty;
                    }
                }

                return fileName;
            }
        }

        public string ZipDestinationFileName { get; set; }

        public void SaveZipLogfile()
        {
            // ZipArchiveMode.Create throws if the target file already exists, so any previous
            // archive is deleted first.
            if (File.Exists(ZipDestinationFileName))
            {
                File.Delete(ZipDestinationFileName);
            }

            using (ZipArchive file = ZipFile.Open(ZipDestinationFileName, ZipArchiveMode.Create))
            {
                file.CreateEntryFromLogFile(LogfileName, Path.GetFileName(LogfileName));
            }
        }

        public void SaveLogFiles(int amount)
        {
            // Newest first by creation time, skipping names that contain "Xaml" (case-sensitive),
            // and at most amount files; the query runs only when the loop inside the using
            // enumerates it.
            IEnumerable<FileInfo> recentProjects =
                new DirectoryInfo(GetLogFolderName()).GetFiles().OrderByDescending(p => p.CreationTime)
                     .Where(fi => !fi.Name.Contains("Xaml"))
                     .Take(amount);

            if (File.Exists(ZipDestinationFileName))
            {
                File.Delete(ZipDestinationFileName);
            }

            using (ZipArchive file = ZipFile.Open(ZipDestinationFileName, ZipArchiveMode.Create))
            {
                foreach (FileInfo finfo in recentProjects)
                {
                    file.CreateEntryFromLogFile(finfo.FullName, finfo.Name);
                }
            }
        }

        private static string GetLogFolderName()
        {
            // The trailing backslash is needed because LogfileName appends the file name directly
            // to this path.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Selsatia\\Selsatia Project Assistant\\Logging\\";
        }

        private bool CanOpenEmailClient()
        {
            // The default value of this key names the registered default mail client; a missing
            // key or empty value disables the mail command.
            var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\Mail");

            if (registryKey != null)
            {
                if (string.IsNullOrEmpty((string)registryKey.GetValue(string.Empty)))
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
            // LogFileContent is only read in the constructor, so if that read failed the export
            // stays disabled for the whole life of this instance.
            return !string.IsNullOrEmpty(LogFileContent);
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
            // With no subscriber nothing happens; LogfilesDialog subscribes in its constructor.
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
            // The content is read from a temporary copy with "copy4Content" appended to the log
            // path, and the copy is removed afterwards.
            var copyName = LogfileName + "copy4Content";

            if (File.Exists(copyName))
            {
                File.Delete(copyName);
            }

            try
            {
                // When no log file was found, LogfileName is empty and File.Copy throws, so the
                // catch below runs.
                File.Copy(LogfileName, copyName);

                if (File.Exists(copyName))
                {
                    using (StreamReader sr = new StreamReader(copyName))
                    {
                        this.LogFileContent = sr.ReadToEnd();
                    }

                    File.Delete(copyName);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, which leaves LogFileContent null and the export
                // command disabled.
                Log.Error($"Sollemex.ViewModels.LogfilesDialogViewModel {ex.InnerException}");
            }
        } 
    }
}
