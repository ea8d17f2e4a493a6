/*
 * Lists the report kinds; None is declared first, so it is value 0 and default(ReportType).
 */
namespace Selsatia.Sollemex.Core.Contracts.Reports
{
	public enum ReportType
	{
		None,
		LogicDiagram,
		MainReport,
		General,
		Devices,
		KnxDataPoints,
		InternalDataPoints,
		DeviceDataPoints,
		Scenes,
		Timers,
		BuildingsAndDevices,
		AlarmSystem,
		DoorCommunication,
		Users,
		RemoteAccess,
		License,
		Xml
	}
}
