/*
 * Supplies an MCU configuration by loading one fixed XML file, as2config.xml, from the executing
 * assembly's directory, whatever device is passed in.
 */
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Service
{
    public class LocalFileMcuConfigurationService : IMcuConfigurationService
    {
        private readonly string filePath;

        public LocalFileMcuConfigurationService()
        {
            filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "as2config.xml");
        }

        public bool CanSerialize(IPhysicalDeviceModel device)
        {
            return File.Exists(filePath);
        }

        public XDocument Serialize(IPhysicalDeviceModel device)
        {
            // The true flag lets StreamReader detect the encoding from a byte order mark, and the
            // reader is disposed once the document has loaded.
            using (var reader = new StreamReader(filePath, true))
            {
                return XDocument.Load(reader);
            }
        }
    }
}
