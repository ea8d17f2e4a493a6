/*
 * Contract for a step-by-step assistant that raises property change notifications and exposes its
 * steps, the current and next step, and their identifier and purpose text. Callers advance with
 * ShowNextStep or jump to a chosen step with Show, which returns a bool.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	public interface IAssistant : INotifyPropertyChanged
	{
		IEnumerable<IAssistantStep> Steps { get; }
		bool ComponentsStepActive { get; }
		IAssistantStep NextStep { get; }
		IAssistantStep CurrentStep { get; }
		string CurrentStepIdentifier { get; }
		string NextStepPurposeText { get; }
		void ShowNextStep();
		bool Show(IAssistantStep target, bool forceSkipVideo = false);
	}
}
