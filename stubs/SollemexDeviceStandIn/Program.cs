// Stand-in for a device (not rebuilt): starts the GDS API of GdsDevice on this machine until a line is read.
// Usage: SollemexDeviceStandIn.exe [port] [id=urn=value ...]
using System;

namespace SollemexDeviceStandIn
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			using (var device = new GdsDevice(args.Length > 0 ? int.Parse(args[0]) : 8182))
			{
				for (var i = 1; i < args.Length; i++)
				{
					var parts = args[i].Split(new[] { '=' }, 3);
					device.AddDataPoint(int.Parse(parts[0]), parts[1], parts[2]);
				}

				device.Start();
				Console.WriteLine("GDS API on " + device.GdsApiUri + "; press Enter to stop.");
				Console.ReadLine();
			}
		}
	}
}
