namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using global::LogicModule.ObjectModel;

    /// <summary>
    /// The shared type token.
    /// </summary>
    public class SharedTypeToken : ISharedTypeToken
    {
        /// <summary>
        /// The unregister action.
        /// </summary>
        private Action unregisterAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="SharedTypeToken"/> class.
        /// </summary>
        /// <param name="unregisterAction">The unregister action.</param>
        internal SharedTypeToken(Action unregisterAction)
        {
            this.unregisterAction = unregisterAction;
        }

        /// <inheritdoc />
        public void Unregister()
        {
            // After the first call the action is cleared, so any later Unregister does nothing.
            this.unregisterAction?.Invoke();

            // the unregister action must not be called twice.
            this.unregisterAction = null;
        }
    }
}
