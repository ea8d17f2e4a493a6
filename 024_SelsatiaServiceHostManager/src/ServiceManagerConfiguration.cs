/*
 * Mutable settings read by the host manager components. They hold the manager, notification and
 * default-service ports, the database location, and the values copied into each configuration
 * service's bootstrapper configuration.
 */
namespace Selsatia.Service.HostManager
{
	public class ServiceManagerConfiguration : IServiceManagerConfiguration
	{
		public string DatabaseRootPath { get; set; }
		public string MetadataRootPath { get; set; }
		public bool StartStandardService { get; set; }
		public int NotificationPort { get; set; }
		public int ManagerPort { get; set; }
		public bool IsConsoleApplication { get; set; }
		public int DefaultConfigurationServicePort { get; set; }
		public string BaseUrl { get; set; }
		public bool SendHttpChunked { get; set; }
		public string SyncMode { get; set; }
		public string JournalMode { get; set; }
		public bool XmlSchemaValidation { get; set; }
	}
}
