namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a package function model (root element).
    /// </summary>
    public interface IPackageFunctionModel :  IPackageModelBase, IPackageParameterSetsHostModel, IPackageChannelHostModel, IPackageParameterHostModel
    {
        /// <summary>
        /// Gets the default icon.
        /// </summary>
        /// <value>
        /// The default icon.
        /// </value>
        string DefaultIcon { get; }

        /// <summary>
        /// Gets the trade.
        /// </summary>
        /// <value>
        /// The trade.
        /// </value>
        string Trade { get; }

        /// <summary>
        /// Gets a value indicating whether supports Timer and has to be seen on file save.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports timer]; otherwise, <c>false</c>.
        /// </value>
        bool SupportsTimer { get; }
    }
}
