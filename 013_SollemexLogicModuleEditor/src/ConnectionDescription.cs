namespace Sollemex.LogicModule.Editor
{
    /// <summary>
    /// Data class used by the public API to query a list of connections from source to target
    /// </summary>
    public class ConnectionDescription
    {
        /// <summary>Initializes a new instance of the <see cref="ConnectionDescription" /> class.</summary>
        public ConnectionDescription()
        {
        }

        /// <summary>
        /// Gets or sets the source node name
        /// </summary>
        public string SrcNode { get; set; }

        /// <summary>
        /// Gets or sets the source port name
        /// </summary>
        public string SrcPort { get; set; }

        /// <summary>
        /// Gets or sets the target node name
        /// </summary>
        public string TgtNode { get; set; }

        /// <summary>
        /// Gets or sets the target port name
        /// </summary>
        public string TgtPort { get; set; }
    }
}
