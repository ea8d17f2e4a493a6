/*
 * Builds functional channel services through an injected creation delegate. Callers either have a
 * repository requested from IRepositoryFactory or pass their own. Both paths end in the private
 * Create, which hands the repository, history key and localization strings to the delegate without
 * checking them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class FunctionalChannelServiceFactory : IFunctionalChannelServiceFactory
    {
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// The delegate takes the repository, history key and localization strings, in that order.
        /// </summary>
        private readonly Func<IRepository, string, string[], IFunctionalChannelService> createService;

        public FunctionalChannelServiceFactory(
            IRepositoryFactory repositoryFactory,
            Func<IRepository, string, string[], IFunctionalChannelService> createFunctionalChannelService)
        {
            createService = createFunctionalChannelService;
            this.repositoryFactory = repositoryFactory;
        }

        public IFunctionalChannelService Create(
            string historyKey = null, 
            params string[] localizationStrings)
        {
            // A repository is requested from the factory on each call, and this overload gives the
            // caller no way to pass one.
            var repository = repositoryFactory.CreateRepository();
            return Create(repository, historyKey, localizationStrings);
        }

        public IFunctionalChannelService Create(
            IRepository repository)
        {
            // The null binds to historyKey, and because no further arguments follow,
            // localizationStrings arrives as an empty array, not null.
            return Create(repository, null);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments", Justification = "arguments can be null")]
        private IFunctionalChannelService Create(
            IRepository repository,
            string historyKey = null,
            params string[] localizationStrings)
        {
            return createService(repository, historyKey, localizationStrings);
        }
    }
}
