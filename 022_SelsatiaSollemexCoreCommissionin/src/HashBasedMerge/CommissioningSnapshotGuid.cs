/*
 * Holds a commissioning guid taken from a device's entries and hands it out at most once per
 * registration. Register only sets up a deferred read. The project file is opened when Pop first
 * reads the value. Pop and Dispose both replace the value with one that throws when read. A second
 * Pop without a new Register therefore fails. GuidAvailable reports whether a registered guid is
 * still waiting to be taken.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class CommissioningSnapshotGuid : ICommissioningSnapshotGuid
    {
        private Lazy<string> guid;
        public bool GuidAvailable { get; private set; }

        public void Register(IEntries fromDevice)
        {
            this.GuidAvailable = true;
            // Nothing is read from the device entries yet; a failure in reading surfaces only on
            // the first Pop.
            this.guid = new Lazy<string>(() => GetGuid(fromDevice));
        }

        public string Pop()
        {
            // Register must have been called at least once before, because guid is null until
            // then.
            string guidToReturn = this.guid.Value;
            this.guid = new Lazy<string>(() =>
                throw new Exception("The guid was already fetched. This can take place only once."));
            this.GuidAvailable = false;
            return guidToReturn;
        }

        public void Dispose()
        {
            this.guid = new Lazy<string>(() =>
                throw new Exception(
                    "This instance was disposed and Register was not called in the meantime."));
            this.GuidAvailable = false;
        }

        private static string GetGuid(IEntries fromDevice)
        {
            // If the project file is absent, the result is an empty string rather than null.
            IFileAccessItem fileAccessItem = fromDevice.GetFile("gpaproject.gds");
            string guid;
            if (fileAccessItem != null)
            {
                using (var fileStream = fileAccessItem.Open())
                {
                    // A missing Commissioning element or Guid attribute makes the conversion yield
                    // null, so callers can receive null, empty or a value.
                    guid = (string) XElement.Load(fileStream).Element("Commissioning")
                        ?.Attribute("Guid");
                }
            }
            else
            {
                return string.Empty;
            }

            return guid;
        }
    }
}
