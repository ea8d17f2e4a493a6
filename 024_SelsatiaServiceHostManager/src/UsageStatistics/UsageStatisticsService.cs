/*
 * Caches usage statistics as encrypted files, one per device id, and uploads the cached files one
 * at a time. Post stores the latest data for a device, then drains the cache. A repeating
 * five-minute timer, started when Autofac calls Start on this IStartable, drains it as well.
 * storeLock serializes file access between storing and taking the next file, and runningLock with
 * isRunning lets only one drain loop run at a time.
 */
namespace Selsatia.Service.HostManager.UsageStatistics
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    using Autofac;

    using log4net;

    using BaseSystem.Helper;

    using Timer = System.Timers.Timer;

    public class UsageStatisticsService : IUsageStatisticsService, IStartable
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UsageStatisticsService));
        private static readonly Encoding UsedEncoding = Encoding.UTF8;
        private static readonly Guid Entropy = Guid.Parse("5d20732d-c1a8-441f-9575-c84752d40aec");
        private const string DirectoryName = "Cache";
        private const string FileExtension = ".data";

        private readonly object runningLock = new object();
        private readonly object storeLock = new object();
        private readonly IUsageStatisticsUploadService uploadService;
        private readonly IStorageAccess storageAccess;
        private readonly ICryptoService cryptoService;
        private Timer timer;
        private bool isRunning;

        public UsageStatisticsService(IUsageStatisticsUploadService uploadService, IStorageAccess storageAccess, ICryptoService cryptoService)
        {
            this.uploadService = uploadService;
            this.storageAccess = storageAccess;
            this.cryptoService = cryptoService;
            this.SetupTimer();
        }

        public void Start()
        {
            this.timer.Start();
        }

        public async Task<bool> Post(string deviceId, string content)
        {
            // With replace set to true, newer statistics from the same device overwrite a file
            // that has not been uploaded yet. The returned value reports only whether caching
            // succeeded.
            var result = this.Store(deviceId, content, true);
            await this.UploadAll().ConfigureAwait(false);

            return result;
        }

        private bool Store(string deviceId, string data, bool replace)
        {
            // The id becomes part of a file name, so an id containing a character such as / is
            // rejected with false. A null id passes and produces the name Cache\.data.
            if (deviceId != null && deviceId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                Log.Error($"Failed to store usage statistics, invalid device id {deviceId}");
                return false;
            }

            lock (this.storeLock)
            {
                try
                {
                    if (!this.storageAccess.DirectoryExists(DirectoryName))
                    {
                        this.storageAccess.CreateDirectory(DirectoryName);
                    }

                    var exists = this.storageAccess.FileExists(DirectoryName + @"\" + deviceId + FileExtension);
                    // With replace false, which is the write-back after a failed upload, an
                    // existing file means newer data arrived in the meantime. The older data is
                    // then dropped and the method returns true.
                    if (exists && replace == false)
                    {
                        return true;
                    }

                    if (exists)
                    {
                        this.storageAccess.DeleteFile(DirectoryName + @"\" + deviceId + FileExtension);
                    }

                    Log.Debug($"Storing usage statistics for {deviceId}");

                    var encryptedData = this.Encrypt(data);

                    this.storageAccess.CreateFile(DirectoryName + @"\" + deviceId + FileExtension, encryptedData);
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed to store usage statistics for {deviceId}", ex);
                    return false;
                }

                return true;
            }
        }

        private async Task<bool> UploadNextFromStore()
        {
            string data = null;
            string deviceId = null;

            lock (this.storeLock)
            {
                try
                {
                    if (this.storageAccess.DirectoryExists(DirectoryName))
                    {
                        var files = this.storageAccess.GetFiles(DirectoryName, FileExtension);
                        if (files.Any())
                        {
                            // Each entry is treated as a bare file name, and stripping the
                            // extension recovers the id: abc.data gives abc.
                            deviceId = files.First().Replace(FileExtension, "");
                            data = this.Decrypt(this.storageAccess.ReadFile(DirectoryName + @"\" + deviceId + FileExtension));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed get decrypted usage statistics for {deviceId}", ex);
                }
                finally
                {
                    // The file is deleted in finally, even when decryption fails, so an unreadable
                    // file is dropped instead of blocking the queue. deviceId is set before
                    // Decrypt runs, so the finally block still finds it.
                    try
                    {
                        if (deviceId != null)
                        {
                            this.storageAccess.DeleteFile(DirectoryName + @"\" + deviceId + FileExtension);
                            Log.Debug($"Deleted usage statistics for {deviceId}.");
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Failed delete usage statistics for {deviceId}", ex);
                    }
                }
            }

            // Null data means the cache is empty or the entry could not be read, and the false
            // return ends the drain loop.
            if (data == null)
            {
                return false;
            }

            // The upload runs outside storeLock, so Post can still cache data during the network
            // call. A false result re-stores the data with replace false.
            if (!await this.uploadService.Upload(data).ConfigureAwait(false))
            {
                Log.Debug($"Postponing upload of usage statistics for {deviceId}.");
                this.Store(deviceId, data, false);
                return false;
            }

            return true;
        }

        private async Task UploadAll()
        {
            lock (this.runningLock)
            {
                // A second caller returns at once rather than waiting, and leaves its newly stored
                // data to the loop already running or to a later drain.
                if (this.isRunning)
                {
                    return;
                }

                this.isRunning = true;
            }

            // Each pass moves one file. The loop stops at the first empty cache, unreadable entry
            // or failed upload, and the remaining files wait for the next Post or tick.
            var result = await this.UploadNextFromStore().ConfigureAwait(false);
            while (result)
            {
                result = await this.UploadNextFromStore().ConfigureAwait(false);
            }

            this.isRunning = false;
        }

        private byte[] Encrypt(string data)
        {
            // The same fixed GUID bytes act as entropy in both directions, so changing them makes
            // existing cache files undecryptable.
            return this.cryptoService.Encrypt(UsedEncoding.GetBytes(data), Entropy.ToByteArray());
        }

        private string Decrypt(byte[] data)
        {
            return UsedEncoding.GetString(this.cryptoService.Decrypt(data, Entropy.ToByteArray()));
        }

        private void SetupTimer()
        {
            // Five minutes is 300000 ms, and AutoReset makes the tick repeat.
            this.timer = new Timer(TimeSpan.FromMinutes(5).TotalMilliseconds);
            this.timer.AutoReset = true;
            this.timer.Elapsed += async (sender, args) => await this.UploadAll().ConfigureAwait(false);
        }
    }
}
