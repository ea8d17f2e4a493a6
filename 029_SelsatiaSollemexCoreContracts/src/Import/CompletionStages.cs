namespace Selsatia.Sollemex.Core.Contracts.Import
{
    /// <summary>
    /// Defines the order in which the completion process is to be executed.
    /// </summary>
    public enum CompletionStages
    {
        /// <summary>
        /// The stages run in declaration order, so reordering members changes completion order.
        /// </summary>
        ObvobexSystemData,

        User,

        Location,

        Function,

        ChannelConnector,

        SmartIndex,

        Sda
    }
}
