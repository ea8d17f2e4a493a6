namespace Sollemex.LegacyModule.User.ViewModel
{
    using System;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>
    /// The GroupViewModelCreator interface.
    /// </summary>
    public interface IGroupViewModelCreator
    {
        /// <summary>
        /// The create.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="getUser1">
        /// The get user 1.
        /// </param>
        /// <returns>
        /// The <see cref="IViewModel"/>.
        /// </returns>
        IViewModel Create(IServiceObject model, Func<IDynamicModel> getUser1);
    }
}
