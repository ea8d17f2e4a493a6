/*
 * Looks up and appends table-of-content entries, matched to physical devices by device id.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Extensions
{
    using System;
    using System.Linq;
    using Core.Contracts.Device;
    using Model;

    public static class TableOfContentExtensions
    {
        public static TocEntry GetEntry(this TableOfContent toc, IPhysicalDeviceModel device)
        {
            // SingleOrDefault returns null when no entry matches and throws when two entries share
            // the id, so adding a second entry for one device breaks later lookups.
            return toc.Entries.SingleOrDefault(dmd => dmd.DeviceId == device.DeviceId);
        }

        public static TocEntry AddEntry(this TableOfContent toc, IPhysicalDeviceModel device, Uri configFileUrl)
        {
            // The configuration file URL is stored in its string form.
            var result = new TocEntry(device.DeviceId, device.LogicalName, configFileUrl.ToString());

            toc.Entries.Add(result);

            return result;
        }
    }
}
