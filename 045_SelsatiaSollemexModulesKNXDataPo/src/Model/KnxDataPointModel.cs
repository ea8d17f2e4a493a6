namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

    /// <summary>
    /// This class provides the built-in data for object entity.
    /// </summary>
    public class KnxDataPointModel : DataPointModelBase, IKnxDataPointModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KnxDataPointModel"/> class.
        /// </summary>
        /// <param name="idObject">The id object that should be used.</param>
        public KnxDataPointModel(IIdObject idObject)
              : base(idObject)
        {
        }

        #region Properties (1)

        /// <summary>
        /// Gets or sets a value indicating whether to perform a read operation after the end of programming.
        /// </summary>
        public bool PermitReadFromBus { get { return this.Get<bool>(); } set { this.Set(value); } }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Returns the addresses of the data point as an enumerable of integers.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/> of all group addresses the data point has.</returns>
        public IEnumerable<ushort> GetAllGroupAddressValues()
        {
            // An address of 0 counts as unset and is skipped for write and read.
            if (this.WriteGroupAddress != 0)
            {
                yield return this.WriteGroupAddress;
            }

            if (this.ReadGroupAddress != 0)
            {
                yield return this.ReadGroupAddress;
            }

            // Listener values are yielded without the zero check and without removing duplicates,
            // so the same address can appear more than once.
            foreach (var gaValue in this.ListenerGroupAddressCollection.Select(lga => lga.Value))
            {
                yield return gaValue;
            }
        }

        #endregion
    }
}
