using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	/// <summary>
	/// One assistant step. Attach and Detach bracket its activation.
	/// </summary>
	public interface IAssistantStep : INotifyPropertyChanged
	{
		string Header { get; }
		string Name { get; }
		/// <summary>
		/// The path of the view. This path is used for the navigation request.
		/// </summary>
		string ViewName { get; }
		string PurposeText { get; }
		string CompletionRestrictionAdvice { get; }
		/// <summary>
		/// Change notification lets the assistant react when a step is completed.
		/// </summary>
		bool IsCompleted { get; }
		bool IsNecessary { get; }
		string CompletionRestrictionAdviceHeader { get; }
		string IntroductionVideoSource { get; }
		string IntroductionTitle { get; }
		string IntroductionDescription { get; }
		void Show();
		/// <summary>
		/// Pair each Attach with a Detach so that the step's hooks are released.
		/// </summary>
		void Attach();
		void Detach();
	}
}
