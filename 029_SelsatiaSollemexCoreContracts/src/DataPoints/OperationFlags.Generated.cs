using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    /// <summary>
    /// Defines the opertion flags of a datapoint.
    /// </summary>
    public class OperationFlags : DeferredModelEventsBase, IOperationFlags
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OperationFlags" /> class.
        /// </summary>
        /// <param name="read">if set to <c>true</c> [read].</param>
        /// <param name="write">if set to <c>true</c> [write].</param>
        /// <param name="eventFlag">if set to <c>true</c> [event].</param>
        public OperationFlags(bool read = false, bool write = false, bool eventFlag = false) :
            base()
        {
            // Values are stored through the base class by property name. The strings passed to Get
            // and Set must match the property names.
            this.Read = read;
            this.Write = write;
            this.Event = eventFlag;
        }

        /// <inheritdoc />
        public bool Read
        {
            get { return Get<bool>("Read"); }
            set { Set(value, "Read"); }
        }

        /// <inheritdoc />
        public bool Write
        {
            get { return Get<bool>("Write"); }
            set { Set(value, "Write"); }
        }

        /// <inheritdoc />
        public bool Event
        {
            get { return Get<bool>("Event"); }
            set { Set(value, "Event"); }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Letters are space-separated in R, W, E order. Read with Event gives "R E", Write
            // alone gives "W", and no flags give an empty string.
            string result = this.Read ? "R" : null;

            result += this.Write ? string.IsNullOrEmpty(result) ? "W" : " W" : null;

            result += this.Event ? string.IsNullOrEmpty(result) ? "E" : " E" : null;

            return result;
        }
    }
}
