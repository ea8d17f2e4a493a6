/*
 * Launches external programs with the working directory set to the executing assembly's folder.
 * One overload starts the process and returns it at once. The other redirects the process's
 * streams, waits up to a timeout and hands back what the process wrote.
 */
using System.Diagnostics;
using Selsatia.BaseSystem.IO;

namespace Selsatia.BaseSystem.Diagnostics
{
	public class ProcessHelper
	{
		public Process StartProcess(string filePath, string args, bool hidden)
		{
			var startInfo = new ProcessStartInfo(filePath, args);
			if (hidden)
			{
				startInfo.CreateNoWindow = true;
				startInfo.WindowStyle = ProcessWindowStyle.Hidden;
			}
			startInfo.WorkingDirectory = DirectoryHelper.ExecutingAssemblyDirectory;
			return Process.Start(startInfo);
		}

		public bool StartProcess(string filePath, string args, bool hidden, int waitForExitInMs, out string standardOutput, out string standardError)
		{
			var startInfo = new ProcessStartInfo(filePath, args);
			if (hidden)
			{
				startInfo.CreateNoWindow = true;
				startInfo.WindowStyle = ProcessWindowStyle.Hidden;
			}
			// Stream redirection needs UseShellExecute to be false.
			startInfo.UseShellExecute = false;
			startInfo.WorkingDirectory = DirectoryHelper.ExecutingAssemblyDirectory;
			startInfo.RedirectStandardOutput = true;
			startInfo.RedirectStandardError = true;
			startInfo.RedirectStandardInput = true;

			using (var process = Process.Start(startInfo))
			{
				// Output is read while the process runs, so a process that fills the pipe
				// buffer does not block.
				var outputTask = process.StandardOutput.ReadToEndAsync();
				var errorTask = process.StandardError.ReadToEndAsync();
				bool exited = process.WaitForExit(waitForExitInMs);
				// On timeout both outputs are null and the child keeps running, because disposing
				// the Process object does not end it.
				standardOutput = exited ? outputTask.Result : null;
				standardError = exited ? errorTask.Result : null;
				return exited;
			}
		}
	}
}
