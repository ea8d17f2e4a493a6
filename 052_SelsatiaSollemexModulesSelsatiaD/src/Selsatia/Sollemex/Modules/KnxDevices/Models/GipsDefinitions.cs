/*
 * Holds the fixed settings used to talk to devices: XML-RPC service identifiers and URLs, ports,
 * timeouts, discovery settings, file names, passwords and diagnostic key names. Every member is a
 * public static readonly field rather than a const, so its value is read at run time from this
 * class instead of being copied into callers. The class has no instance members.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal.Extensions;
using Microsoft.Win32;

namespace Selsatia.Sollemex.Modules.KnxDevices.Models
{
	public class GipsDefinitions
	{
		/// <summary>
		/// Port used for secure XML-RPC. The relative URL below is the path paired with it, and the
		/// fallback path further down has the same text.
		/// </summary>
		public static readonly int SecureXmlRpcPort = 4433;

		public static readonly string XmlRpcRelativeUrl = "/xmlrpc";

		public static readonly int FallbackSecureFtpControlPort = 21;

		/// <summary>
		/// Service identifiers used for the XML-RPC calls. The configuration pair is written with a
		/// leading capital while the others start lower case, so any exact string comparison must
		/// keep that casing.
		/// </summary>
		public static readonly string XmlRpcSetNetworkingServiceId = "setNetworking";

		public static readonly string XmlRpcFirmwareServiceId = "startFirmwareUpload";

		public static readonly string XmlRpcSendFirmwareDescriptionServiceId = "sendFirmwareDescription";

		public static readonly string XmlRpcSendFirmwareFileFragmentServiceId = "sendFirmwareFileFragment";

		public static readonly string XmlRpcSendFileFragmentControlServiceId = "sendFileFragmentControl";

		public static readonly string XmlRpcSetFallbackCommissioningParameter = "setFallbackCommissioningParameter";

		public static readonly string XmlRpcGetNetworkingServiceId = "getNetworking";

		public static readonly string XmlRpcSetSecurityServiceId = "setSecurity";

		public static readonly string XmlRpcGetDiagnosticServiceId = "getDiagnostic";

		public static readonly string XmlRpcSetBackupServiceId = "setBackup";

		public static readonly string XmlRpcGetBackupServiceId = "getBackup";

		public static readonly string XmlRpcGetSystemLogFileServiceId = "getSystemLogFile";

		public static readonly string XmlRpcSetConfigurationServiceId = "SetConfiguration";

		public static readonly string XmlRpcGetConfigurationServiceId = "GetConfiguration";

		public static readonly string XmlRpcExecuteOperationServiceId = "executeOperation";

		/// <summary>
		/// Device type string used in UPnP discovery. UPnPDeviceTypeToFind below is a separate,
		/// more general root-device type.
		/// </summary>
		public static readonly string UpnpSelsatiaGipsDeviceType = "urn:selsatia-de:device:Device:1";

		/// <summary>
		/// Written as seconds times 1000. Here 120 * 1000 gives 120000 ms, which is two minutes.
		/// </summary>
		public static readonly int XmlRpcWebRequestTimeoutInMs = 120 * 1000;

		public static readonly int OutOfNetworkUdpPort = 19000;

		/// <summary>
		/// 5 * 1000 gives 5000 ms.
		/// </summary>
		public static readonly int OuOfNetworkNetworkingClientResponseTimeoutInMs = 5 * 1000;

		/// <summary>
		/// 1 * 1000 gives 1000 ms.
		/// </summary>
		public static readonly int FallbackSystemDiscoveryServerIndicationIntervalInMs = 1 * 1000;

		/// <summary>
		/// 10 * 1000 gives 10000 ms for waiting on a response to one firmware file fragment.
		/// </summary>
		public static readonly int GipsFirmwareMgmtServiceFirmwareUpdateFileFragmentResponseTimeoutInMs = 10 * 1000;

		/// <summary>
		/// Given directly in milliseconds (3000) rather than in the seconds-times-1000 form used
		/// above.
		/// </summary>
		public static readonly int OuOfNetworkNetworkingClientFindingAsyncDiscoveryRequestPeriodInMs = 3000;

		/// <summary>
		/// Allows a single FTPS connection.
		/// </summary>
		public static readonly int FtpsConnectionLimit = 1;

		/// <summary>
		/// The discovery request port and the indications port are separate, adjacent ports.
		/// </summary>
		public static readonly int FallbackDiscoveryRequestPort = 19010;

		public static readonly int FallbackDiscoveryIndicationsPort = 19011;

		public static readonly string UPnPDeviceTypeToFind = "upnp:rootdevice";

		public static readonly string PlugInConfigurationSectionName = "PlugIns";

		public static readonly string StandardInstallationPassword = "Selsatia";

		/// <summary>
		/// A timeout whose name carries no unit, unlike the InMs fields.
		/// </summary>
		public static readonly int UpnpHttpSelsatiaDeviceDescriptionResponseTimeout = 2000;

		public static readonly string SystemHeadDummyStopApplicationNamedEventName = "StopSystemHeadDummyEvent";

		/// <summary>
		/// Has the same value as DevicePlugInDescriptionDocumentFilePathInPackage below, so the
		/// package path is just the bare file name.
		/// </summary>
		public static readonly string DevicePlugInDescriptionFileName = "DevicePlugInDescription.xml";

		public static readonly string FallbackXmlRpcStandardPassword = "Selsatia";

		public static readonly int FallbackXmlRpcPort = 8080;

		public static readonly string FallbackXmlRpcRelativeUrl = "/xmlrpc";

		public static readonly string DevicePlugInDescriptionDocumentFilePathInPackage = "DevicePlugInDescription.xml";

		/// <summary>
		/// Discovery tries the primary description port first and has the secondary port as an
		/// alternative.
		/// </summary>
		public static readonly int DiscoveryDeviceDescriptionDefaultPort = 8080;

		public static readonly int DiscoveryDeviceDescriptionDefaultSecondaryPort = 49152;

		public static readonly string DiscoveryDeviceDescriptionDefaultRelativeUrl = "/SelsatiaDeviceDescription.xml";

		public static readonly string MaintenanceDiagnosticKeyName = "Maintenance";

		/// <summary>
		/// An int, unlike the neighbouring diagnostic key names, which are strings.
		/// </summary>
		public static readonly int MainApplicationIdDiagnosticKeyName = 10;

		public static readonly string SdCardDiagnosticKeyName = "SD";
	}
}
