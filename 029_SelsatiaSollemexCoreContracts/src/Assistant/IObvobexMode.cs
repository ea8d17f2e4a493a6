/*
 * Notifying contract for the assistant mode, with a settable running flag, read-only active and
 * supported flags, and a method that saves the activation state.
 */
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	public interface IObvobexMode : INotifyPropertyChanged
	{
		bool AssistantRunning { get; set; }
		bool AssistantActive { get; }
		bool AssistantIsSupported { get; }
		void SaveAssistantActivationState(bool value);
	}
}
