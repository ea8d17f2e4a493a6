/*
 * Shares SetInfoMessageEventArgs with SetInfoMessageEvent, so publishers can switch between them.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class FirmwareUpdateMessageEvent : PubSubEvent<SetInfoMessageEventArgs>
	{}
}
