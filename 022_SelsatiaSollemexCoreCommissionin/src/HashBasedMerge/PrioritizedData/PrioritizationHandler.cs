namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    /// <summary>
    /// Handles priortiy aspects
    /// </summary>
    internal class PrioritizationHandler
        : IPrioritizationHandler
    {
        private readonly IPrioritizedXPathService prioritizedXPathService;
        private readonly IPrioritizedDataPatcher prioritizedDataPatcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrioritizationHandler"/> class.
        /// </summary>
        /// <param name="prioritizedXPathService">Prioritized X path service</param>
        /// <param name="prioritizedDataPatcher">Prioritized data patcher</param>
        public PrioritizationHandler(IPrioritizedXPathService prioritizedXPathService, IPrioritizedDataPatcher prioritizedDataPatcher)
        {
            this.prioritizedXPathService = prioritizedXPathService;
            this.prioritizedDataPatcher = prioritizedDataPatcher;
        }

        /// <summary>
        /// Executes the priortization
        /// </summary>
        /// <param name="conflict">The conflicting key</param>
        /// <returns>The prioritization result</returns>
        public IResult Execute(IKey conflict)
        {
            // Both sets are computed from the device side entry for this key.
            var prioritizedXpaths = this.prioritizedXPathService.GetObvobexPrioritizedProperties(conflict)
                .Concat(this.prioritizedXPathService.GetGdsPrioritizedProperties(conflict));
            // Keys without any prioritized path are left to the normal conflict handling and
            // report Patched as false.
            if (prioritizedXpaths.Any())
            {
                this.prioritizedDataPatcher.Execute(conflict);

                return new Result
                {
                    Patched = true,
                };
            }

            return new Result();
        }

        /// <summary>
        /// Result of a prioritization
        /// </summary>
        internal interface IResult
        {
            /// <summary>
            /// Gets a value indicating whether prioritized data was patched
            /// </summary>
            bool Patched { get; }
        }

        private class Result : IResult
        {
            public bool Patched { get; set; }
        }
    }
}
