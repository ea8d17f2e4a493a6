namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Infrastructure;

    using Prism.Events;

    /// <summary>
    ///     Closing Project event
    /// </summary>
    /// <seealso cref="IPubSubEvent{TEvent}" />
    public class ClosingProjectEvent : PubSubEvent<ClosingProjectEventArgs>, IPubSubEvent<ClosingProjectEventArgs>
    {
    }

    /// <summary>
    ///     Closing Project event arguments
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Universal.Infrastructure.SelsatiaEventArgs" />
    public class ClosingProjectEventArgs : SelsatiaEventArgs
    {
        private readonly IIdObject id;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ClosingProjectEventArgs" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        public ClosingProjectEventArgs(IIdObject id)
        {
            // The id is set once here and exposed read-only, so every subscriber of one publish
            // sees the same value.
            this.id = id;
        }

        /// <summary>
        ///     Gets the identifier.
        /// </summary>
        /// <value>
        ///     The identifier.
        /// </value>
        public IIdObject Id => this.id;
    }
}
