// Stand-in for old Prism's "Microsoft.Practices.Prism.PubSubEvents" namespace: the payload event under its
// PubSubEvents name, delivering as the Events one does.
namespace Microsoft.Practices.Prism.PubSubEvents
{
	public class PubSubEvent<TPayload> : Events.PubSubEvent<TPayload>
	{
	}
}
