/*
 * Disposable state object that reports whether assistant navigation is still initializing.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	public interface IAssistantNavigationState : IDisposable
	{
		bool Initializing { get; }
	}
}
