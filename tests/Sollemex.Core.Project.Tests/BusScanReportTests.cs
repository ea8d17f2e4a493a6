using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Project.Serializer;
using Selsatia.Sollemex.Universal.Helper;
using Xunit;

namespace Selsatia.Sollemex.Core.Project.Tests
{
	public class BusScanReportTests
	{
		[Fact]
		public async Task ReportListsOfflineAndUnsupportedDevicesUnderTheHeader()
		{
			var file = Path.GetTempFileName();
			try
			{
				await new BusScanReportSerializer(new FileService()).Serialize(file, new[] { new Entry("1.1.5", "1.1", null, null), new Entry("1.1.7", "1.1", "Dimmer", "2.0") });

				Assert.Equal(
					"Tool Name With Selsatia\r\nBus Scan Report Header\r\n\r\nBsu Scan Report Address Header;Bus Scan Report Line Header;Bus Scan Report Remark Header;Bus Scan Report Type Header;Bus Scan Report Version Header\r\n" +
					"1.1.5;1.1;Bus Scan Report Remark Offline;;\r\n1.1.7;1.1;Bus Scan Report Remark Unsupported;Dimmer;2.0\r\n",
					File.ReadAllText(file));
			}
			finally
			{
				File.Delete(file);
			}
		}

		private class Entry : IBusScanReportEntry
		{
			public Entry(string busAddress, string line, string typeName, string version)
			{
				this.BusAddress = busAddress;
				this.Line = line;
				this.TypeName = typeName;
				this.Version = version;
			}

			public string BusAddress { get; }

			public string Line { get; }

			public string Remark => null;

			public string TypeName { get; }

			public string Version { get; }
		}
	}
}
