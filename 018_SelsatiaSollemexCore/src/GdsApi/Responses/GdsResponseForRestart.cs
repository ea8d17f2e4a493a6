using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;


namespace Selsatia.Sollemex.Core.GdsApi.Responses {
    public class GdsResponseForRestart : GdsResponseBase, IGdsResponseForRestart {
        /// <summary>
        /// Value containing the status. True if the restart of the applications, which are located on the device was started.
        /// </summary>
        public bool Return { get; internal set; }

        /// <summary>
        /// A reply counts as failed when the base flag is set or Return is false, even if no error
        /// element came back.
        /// </summary>
        public override bool HasError {
            get { return base.HasError || !Return; }
            // The setter writes only the base flag, so setting false does not clear the error
            // while Return is false.
            protected set { base.HasError = value; }
        }

        /// <summary>
        /// Return already defaults to false, which alone makes HasError true.
        /// </summary>
        public static IGdsResponseForRestart CreateDefault() {
            return new GdsResponseForRestart() { HasError = true };
        }

        public override string ToString() {
            return string.Format("GdsResponseForRestart | {0}, Return: {1}", base.ToString(), Return);
        }
    }
}
