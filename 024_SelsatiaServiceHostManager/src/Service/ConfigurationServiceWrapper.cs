using System;
using System.IO;
using Autofac;
using log4net;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.IoC;
using Selsatia.Service.Configuration.Listener;

namespace Selsatia.Service.HostManager.Service
{
	public class ConfigurationServiceWrapper : IConfigurationServiceWrapper
	{
		/// <summary>
		/// Set by Start and null until then.
		/// </summary>
		private IListener listener;

		public string DatabaseName { get; }

		public int Port { get; }

		private readonly IConfigurationService configurationService;
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationServiceWrapper));
		private readonly IServiceManagerConfiguration serviceManagerConfiguration;

		public ConfigurationServiceWrapper(IConfigurationService configurationService,
			IServiceManagerConfiguration serviceManagerConfiguration, string databaseName, int port)
		{
			this.DatabaseName = databaseName;
			this.Port = port;
			this.configurationService = configurationService;
			this.serviceManagerConfiguration = serviceManagerConfiguration;
		}

		public void Start()
		{
			this.CreateConfigurationServiceInstance(this.GetFilePath(this.DatabaseName),
				this.GetBaseUri(this.Port));
		}

		/// <summary>
		/// Deletion failures are only logged, so the listener is still stopped and the service's
		/// container released afterwards.
		/// </summary>
		public void Remove()
		{
			try
			{
				// GetFilePath throws for a name that escapes the root. The catch logs that
				// exception too, so the listener is still stopped.
				if (File.Exists(this.GetFilePath(this.DatabaseName)))
				{
					File.Delete(this.GetFilePath(this.DatabaseName));
				}
			}
			catch (Exception e)
			{
				Log.Warn(e);
			}

			this.listener?.Stop();
			(this.configurationService as IDisposable)?.Dispose();
		}

		private string GetBaseUri(int port)
		{
			return $"http://127.0.0.1:{port}/";
		}

		/// <summary>
		/// Builds root plus name.db after expanding environment variables in the root, then rejects
		/// any name whose full path leaves the root. Example: with root C:\data, the name "..\x"
		/// resolves to C:\x.db, which does not start with C:\data\, so an ArgumentException is
		/// thrown. An empty root counts as the current directory, and the comparison ignores case.
		/// </summary>
		private string GetFilePath(string databaseName)
		{
			string filename = $"{databaseName}.db";
			string rootPath = Environment.ExpandEnvironmentVariables(this.serviceManagerConfiguration.DatabaseRootPath);
			string filePath = Path.Combine(rootPath, filename);
			// Ending the root with exactly one separator stops a sibling such as C:\data2 from
			// passing the prefix test for root C:\data.
			string fullRootPath = Path.GetFullPath(rootPath.Length == 0 ? "." : rootPath)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			if (!Path.GetFullPath(filePath).StartsWith(fullRootPath, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException($"Invalid database name '{databaseName}'.", nameof(databaseName));
			}

			return filePath;
		}

		private void CreateConfigurationServiceInstance(string dbPath, string absolutUri)
		{
			this.listener = this.configurationService.CreateConfigurationServiceInstance(dbPath, absolutUri);
		}
	}
}
