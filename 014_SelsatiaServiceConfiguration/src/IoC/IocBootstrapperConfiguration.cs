/*
 * Plain settable implementation of the bootstrapper configuration with no loading logic: callers
 * fill the properties themselves, and XmlSchemaValidation defaults to false here, unlike the
 * appSettings-based implementation.
 */
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.IoC
{
    public class IocBootstrapperConfiguration : IIocBootstrapperConfiguration
    {
        public string DatabaseFilePath { get; set; }

        public string ConfigurationServiceAbsoluteUrl { get; set; }

        public string ConfigurationServiceRelativeUrl { get; set; }

        public bool SendHttpChunked { get; set; }

        public string SyncMode { get; set; }

        public string JournalMode { get; set; }

        public IEnumerable<KeyValuePair<string, string>> Values { get; set; }

        public bool XmlSchemaValidation { get; set; }
    }
}
