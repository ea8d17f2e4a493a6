// Stand-in for a device (not rebuilt): starts the GDS API of GdsDevice and the SSDP answers, descriptions, project backup and firmware
// XML-RPC of HttpDevice (HTTP on port 8080, the port the code names for a device's descriptions) on this machine
// until a line is read.
// Usage: SollemexDeviceStandIn.exe [port] [id=urn=value ...]
using System;

namespace SollemexDeviceStandIn
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var port = args.Length > 0 ? int.Parse(args[0]) : 8182;
			using (var device = new GdsDevice(port))
			using (var http = new HttpDevice(8080) { GdsApiUri = device.GdsApiUri.ToString() })
			{
				for (var i = 1; i < args.Length; i++)
				{
					var parts = args[i].Split(new[] { '=' }, 3);
					device.AddDataPoint(int.Parse(parts[0]), parts[1], parts[2]);
				}

				device.Start();
				http.Start();
				http.StartSsdp();
				Console.WriteLine("GDS API on " + device.GdsApiUri + ", descriptions and firmware XML-RPC on " + http.XmlRpcUri + "; press Enter to stop.");
				Console.ReadLine();
			}
		}
	}
}
