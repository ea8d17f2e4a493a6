namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Navigation;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Navigation.BreadCrumbNameResolvers;
    using ChangeableBreadCrumbName = Selsatia.Sollemex.Core.Navigation.ChangeableBreadCrumbName;

    /// <summary>
    /// Resolves the name of a Selsatia device.
    /// </summary>
    public class SelsatiaDeviceNameResolver : EntityNameResolverBase
    {
        /// <summary>
        /// Construcor for selsatia device resolver.
        /// </summary>
        /// <param name="repository">Reference to the Repository service.</param>
        public SelsatiaDeviceNameResolver(Lazy<IRepositoryFactory> repository)
            : base(repository)
        {
        }

        /// <summary>
        /// Returns a value indication whether this resolver can resolve the given uri.
        /// </summary>
        /// <param name="uri">
        /// The uri argument.
        /// </param>
        /// <returns>
        /// True if this resolver can resolve the given uri; otherwise, false.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Raieses an argument null exception if the uri parameter is null.
        /// </exception>
        public override bool CanResolve(Uri uri)
        {
            // The null check runs first, so the uri is never dereferenced when it is null.
            if (uri == null)
            {
                throw new ArgumentNullException(
                    nameof(uri),
                    string.Format(CultureInfo.InvariantCulture, "CanResolve uri failed because the argument is null"));
            }

            // Matches on the uri's string prefix, so any uri whose text begins with one of these
            // view names is accepted, including longer names that share the prefix.
            return (uri.ToString().StartsWith("DeviceNavigationView")
                    || uri.ToString().StartsWith("AlarmComponentNavigationView")
                    || uri.ToString().StartsWith("FunctionNavigationView")
                    || uri.ToString().StartsWith("ChannelNavigationView")
                    || uri.ToString().StartsWith("ChannelRefNavigationView"));
        }

        /// <summary>
        /// Factory method for creating a new instance of ChangeableBreadCrumbName.
        /// </summary>
        /// <param name="serviceObject">The object which implements the System.ComponentModel.INotifyPropertyChanged interface.</param>
        /// <returns>
        /// The new instance of the class ChangeableBreadCrumbName.
        /// </returns>
        protected override ChangeableBreadCrumbName CreateChangeableBreadCrumbName(INotifyPropertyChanged serviceObject)
        {
            // The breadcrumb follows the "EntityName" property. Objects that are not INamedEntity
            // show an empty name.
            return new ChangeableBreadCrumbName(serviceObject, "EntityName", model => { return model is INamedEntity namedEntity? namedEntity.EntityName : string.Empty; });
        }
    }
}
