/*
 * Writes alarm-device configuration into a repository during commissioning and keeps a table of
 * contents pointing at the generated config file. GenerateData reads the current table of contents
 * through a data service, or starts an empty one if none exists. For alarm-type devices it
 * serializes the device and creates or refreshes its config file and entry. It then creates or
 * updates the table of contents, so that step must follow the file work. Errors while generating
 * are returned inside the GenerationResult, not thrown.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Extensions;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.Modules.AlarmSystem.Service;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    public class AlarmSystemCommissioningPlugIn : ICommissioningPlugIn
    {
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;

        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly IMcuConfigurationService mcuConfigurationService;

        public AlarmSystemCommissioningPlugIn(ICurrentProjectProvider currentProjectProvider,
            IDevicesCollectionProvider allDevicesCollectionProvider, IMcuConfigurationService mcuConfigurationService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.mcuConfigurationService = mcuConfigurationService;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
        }

        public GenerationResult GenerateData(IPhysicalDeviceModel device, ConfigurationServiceClient.Contracts.IRepository repository)
        {
            // Starts as an empty result, so a device that is not an alarm type gets an empty
            // result and the table of contents is never written.
            var result = new GenerationResult(new System.Collections.Generic.List<Tuple<String, Boolean>>());

            var ds = new AlarmSystemDataService(repository, currentProjectProvider.GetCurrentOpenedProject());

            var toc = ds.GetTableOfContent();
            // Records whether a table of contents already existed, which decides later between
            // CreateTableOfContent and UpdateTableOfContent.
            var update = true;

            if (toc == null)
            {
                update = false;
                toc = new TableOfContent(new System.Collections.Generic.List<TocEntry>());
            }

            if (device.SystemType == SystemTypeEnum.Alarm)
            {
                // Any exception inside this call comes back as a result, so the table-of-contents
                // write below still runs after a failed generation.
                result = GenerateDeviceSpecificData(device, toc, ds, repository);

                if (update == false)
                {
                    ds.CreateTableOfContent(toc);
                }
                else
                {
                    ds.UpdateTableOfContent(toc);
                }
            };

            return result;

        }

        public Boolean CanGenerateData(IPhysicalDeviceModel device)
        {
            // The result ignores the passed device and is true whenever the device collection
            // holds at least one alarm-type device.
            return allDevicesCollectionProvider
                .GetPhysicalDevicesBy(dm => dm.SystemType == SystemTypeEnum.Alarm).Any();
        }

        private GenerationResult GenerateDeviceSpecificData(IPhysicalDeviceModel device, TableOfContent toc, IAlarmSystemDataService ds, ConfigurationServiceClient.Contracts.IRepository repository)
        {
            try
            {
                var xml = mcuConfigurationService.Serialize(device);

                var entry = toc.GetEntry(device);

                if (entry == null)
                {
                    // A device with no entry wipes all other entries first, so the table of
                    // contents then holds only this device's entry.
                    if (!toc.Entries.IsEmpty())
                        toc.Entries.Clear();

                    var file = ds.CreateConfigFileModel(xml);

                    entry = toc.AddEntry(device, BuildRelativeConfigFileUrl(file, ds));
                    // The hash is computed from the serialized data before the file is stored, so
                    // entry and file describe the same content.
                    entry.Hash = file.Data.GenerateHash();

                    ds.CreateConfigFile(file);
                }
                else
                {
                    // The existing file is reloaded from the fresh XML and rehashed, and the
                    // logical name is refreshed in case the device was renamed.
                    var file = ds.GetAs2ConfigFile(entry);
                    file.LoadDataFrom(xml);

                    entry.Hash = file.Data.GenerateHash();

                    repository.Update(file);

                    entry.LogicalName = device.LogicalName;
                }
                // On success the result carries the alarm application's id URI flagged true.
                return new GenerationResult(new System.Collections.Generic.List<Tuple<String, Boolean>>()
                {
                    new Tuple<string, bool> (ds.GetAlarmApplicationModel ().Id.UriString, true)
                });
            }
            catch (Exception e)
            {
                return new GenerationResult(e);
            }
        }

        private Uri BuildRelativeConfigFileUrl(FileModel file, IAlarmSystemDataService ds)
        {
            IApplicationModel isApp = ds.GetAlarmApplicationModel();

            // Removes every occurrence of the application id from the file id and trims slashes.
            // For example, app "x/app" and file "x/app/cfg/f.xml" give "cfg/f.xml". If the prefix
            // is absent, the full id stays and may parse as absolute.
            return new Uri(file.Id.UriString.Replace(isApp.Id.UriString, String.Empty).Trim('/'), uriKind: UriKind.RelativeOrAbsolute);
        }
    }
}
