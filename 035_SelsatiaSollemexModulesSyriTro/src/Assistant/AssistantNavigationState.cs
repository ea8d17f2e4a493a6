/*
 * Tracks whether the assistant is initializing, using one static flag shared by every instance.
 * Only an instance built with activate true, while the flag is still clear, sets the flag and may
 * clear it again on Dispose. A nested instance therefore cannot end the outer scope early.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using System;

    using Selsatia.Sollemex.Core.Contracts.Assistant;

    /// <inheritdoc/>
    /// <seealso cref="IAssistantNavigationState" />
    /// <seealso cref="IDisposable" />
    internal class AssistantNavigationState : IAssistantNavigationState, IDisposable
    {
        private static bool initializing;
        private readonly bool registerForDisposal;

        public AssistantNavigationState(bool activate = false)
        {
            if (!initializing & activate)
            {
                initializing = true;
                this.registerForDisposal = true;
            }
        }

        /// <inheritdoc/>
        /// <seealso cref="IAssistantNavigationState.Initializing" />
        public bool Initializing => initializing;

        /// <inheritdoc/>
        /// <seealso cref="IDisposable.Dispose" />
        public void Dispose()
        {
            if (this.registerForDisposal)
            {
                initializing = false;
            }
        }
    }
}
