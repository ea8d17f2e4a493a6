/*
 * Reports process and environment details, then the bootstrap configuration values, one line per
 * item. The output goes either to a TextWriter or to the log at Info level, using the same two
 * sequences in the same order, system details first.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using static Selsatia.BaseSystem.ExtensionMethods.EnumerableExtensions;
using Selsatia.BaseSystem.Helper;

using log4net;

namespace Selsatia.Service.Configuration.IoC
{
	public class ConfigurationLogger
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationLogger));

		public void WriteTo(IIocBootstrapperConfiguration configuration, TextWriter output)
		{
			GetSystemVariables().Foreach(output.WriteLine);
			GetValues(configuration).Foreach(output.WriteLine);
		}

		public void WriteToLog(IIocBootstrapperConfiguration configuration)
		{
			GetSystemVariables().Foreach(line => Log.Info(line));
			GetValues(configuration).Foreach(line => Log.Info(line));
		}

		/// <summary>
		/// Evaluated on each call, so the process ID, user name and machine name reflect the moment
		/// of writing.
		/// </summary>
		private IEnumerable<string> GetSystemVariables() =>
				new[]
				{
					$"Process ID: {Process.GetCurrentProcess().Id}",
					$"CLR Version: {System.Environment.Version}",
					$"OS Version: {System.Environment.OSVersion}",
					$"OS is 64 Bit : {System.Environment.Is64BitOperatingSystem}",
					$"Config Service Process is 64 Bit : {System.Environment.Is64BitProcess}",
					"Machine Name: " + System.Environment.MachineName,
					"User Name: " + System.Environment.UserName,
					$"Configuration service version: {Assembly.GetExecutingAssembly().GetName().Version}"
				};

		/// <summary>
		/// The Binding line shows the absolute service URL, while the container registrations use
		/// the relative one.
		/// </summary>
		private IEnumerable<string> GetValues(IIocBootstrapperConfiguration configuration) =>
				new[]
				{
					"Binding: " + configuration.ConfigurationServiceAbsoluteUrl,
					"Db: " + configuration.DatabaseFilePath,
					$"HTTP chunked: {configuration.SendHttpChunked}",
					"SyncMode: " + configuration.SyncMode,
					"JournalMode: " + configuration.JournalMode
				};
	}
}
