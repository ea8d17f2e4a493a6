/*
 * Drives a service through shell scripts, each given as a pair whose Key is the program and whose
 * Value is its arguments, all run hidden through a shared ProcessHelper. Clearing and stopping
 * wait up to 3000 ms and fail if the script has not exited; starting returns without waiting.
 * Every failure surfaces as a plain Exception naming the script and wrapping the cause.
 */
using System;
using System.Collections.Generic;
using Selsatia.BaseSystem.Diagnostics;

namespace Selsatia.BaseSystem.Test.Service
{
	public class WindowsShellRemoteServiceControl : IRemoteServiceControl
	{
		/// <summary>
		/// ProcessHelper has no fields, so one static instance serves all controls.
		/// </summary>
		private static readonly ProcessHelper ProcHelper = new ProcessHelper();
		private readonly KeyValuePair<string, string> clearPersistenceScript;
		private readonly KeyValuePair<string, string> startServiceScript;
		private readonly KeyValuePair<string, string> stopServiceScript;

		public WindowsShellRemoteServiceControl(string host, KeyValuePair<string, string> startServiceScript, KeyValuePair<string, string> stopServiceScript, KeyValuePair<string, string> clearPersistenceScript)
		{
			this.startServiceScript = startServiceScript;
			this.stopServiceScript = stopServiceScript;
			this.clearPersistenceScript = clearPersistenceScript;

			if (host == null)
			{
				throw new ArgumentNullException("host");
			}

			this.Host = host;
		}

		public string Host { get; private set; }

		public void ClearPersistence()
		{
			try
			{
				string standardOutput;
				string standardError;
				// If the script is still running after 3000 ms, the outputs are null and print as
				// empty text in the message.
				if (!ProcHelper.StartProcess(this.clearPersistenceScript.Key, this.clearPersistenceScript.Value, true, 3000, out standardOutput, out standardError))
				{
					throw new Exception(string.Format("Process '{0} {1}' could be executed (StdOut->'{2}';StdErr->'{3}'",
						this.clearPersistenceScript.Key, this.clearPersistenceScript.Value, standardOutput, standardError));
				}
			}
			catch (Exception e)
			{
				// This also catches the exception thrown just above, so callers always get this
				// wrapper, with the timeout message as its InnerException when that was the cause.
				throw new Exception(string.Format("Process '{0} {1}' could be executed!",
					this.clearPersistenceScript.Key, this.clearPersistenceScript.Value), e);
			}
		}

		public void StartService()
		{
			try
			{
				// The returned Process is discarded, and nothing checks that the service came up.
				ProcHelper.StartProcess(this.startServiceScript.Key, this.startServiceScript.Value, true);
			}
			catch (Exception e)
			{
				throw new Exception(string.Format("Process '{0} {1}' could be executed!",
					this.startServiceScript.Key, this.startServiceScript.Value), e);
			}
		}

		public void StopService()
		{
			try
			{
				string standardOutput;
				string standardError;
				if (!ProcHelper.StartProcess(this.stopServiceScript.Key, this.stopServiceScript.Value, true, 3000, out standardOutput, out standardError))
				{
					throw new Exception(string.Format("Process '{0} {1}' could be executed (StdOut->'{2}';StdErr->'{3}'", this.stopServiceScript.Key, this.stopServiceScript.Value, standardOutput, standardError));
				}
			}
			catch (Exception e)
			{
				throw new Exception(string.Format("Process '{0} {1}' could be executed!", this.stopServiceScript.Key, this.stopServiceScript.Value), e);
			}
		}
	}
}
