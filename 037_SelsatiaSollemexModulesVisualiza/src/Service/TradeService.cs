namespace Selsatia.Sollemex.Modules.Visualization.Service
{
    using System;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Converter;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The trade service.
    /// </summary>
    public class TradeService : ITradeService
    {
        /// <summary>
        /// The repository factory.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// The current project provider.
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        /// The subtype type enum converter.
        /// </summary>
        private readonly TypedElementSubTypeEnumConverter subTypeEnumConverter = new TypedElementSubTypeEnumConverter();

        /// <summary>
        /// Initializes a new instance of the <see cref="TradeService"/> class.
        /// </summary>
        /// <param name="repositoryFactory">
        /// The repository factory.
        /// </param>
        /// <param name="currentProjectProvider">
        /// The current project provider.
        /// </param>
        public TradeService(IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider)
        {
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
        }

        /// <summary>
        /// The get trade entry point.
        /// </summary>
        /// <returns>
        /// The <see cref="ITradeModel"/>.
        /// </returns>
        public ITradeModel GetTradeEntryPoint()
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The entry point is the first child of the open project whose type is
                // Trade and subtype is TradeCollection; null when none matches. The
                // repository is disposed before the model is used.
                return repository.GetChildCollection<ITradeModel>(this.currentProjectProvider.GetCurrentOpenedProject(), QualifiedName.Trades).FirstOrDefault(te => te.Type.Equals(TypedElementTypeEnum.Trade) && te.SubType.Equals(TypedElementSubTypeEnum.TradeCollection));
            }
        }

        /// <summary>
        /// The update.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="changeLogKey">
        /// The change log key.
        /// </param>
        public void Update(ITradeModel model, string changeLogKey = "ChangeLogUpdatedTrade")
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                repository.Update(model);
                // The entity name is passed as the localization argument for the change-log text
                // under the given key.
                repository.SaveChanges(changeLogKey, new LocalizationElement(model.EntityName));
            }
        }

        /// <summary>
        /// The get all trades.
        /// </summary>
        /// <returns>
        /// The <see cref="IObservableCollection"/>.
        /// </returns>
        public IObservableCollection<ITradeModel> GetAllTrades()
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // This opens its own, separate repository, so the entry point is read outside the
                // repository that loads the child collection below.
                var tradeEntryPoint = this.GetTradeEntryPoint();
                if (tradeEntryPoint != null)
                {
                    return repository.GetChildCollection<ITradeModel>(tradeEntryPoint, QualifiedName.Trades);
                }
            }

            // Callers get null, not an empty collection, when the project has no visualization
            // configuration.
            return null;
        }

        /// <summary>
        /// The get trade type.
        /// </summary>
        /// <param name="trade">
        /// The trade.
        /// </param>
        /// <returns>
        /// The <see cref="TypedElementSubTypeEnum"/>.
        /// </returns>
        public TypedElementSubTypeEnum GetTradeType(string trade)
        {
            // Null or empty input skips the converter and yields unknown.
            if (!string.IsNullOrEmpty(trade))
            {
                var enumVal = this.subTypeEnumConverter.ConvertFromInvariantString(trade);
                // A null result from the converter also falls back to unknown.
                if (enumVal != null)
                {
                    return (TypedElementSubTypeEnum)enumVal;
                }
            }

            return TypedElementSubTypeEnum.unknown;
        }

        /// <summary>
        /// The get trades of.
        /// </summary>
        /// <param name="target">
        /// The target.
        /// </param>
        /// <returns>
        /// The <see cref="IObservableCollection"/>.
        /// </returns>
        public IObservableCollection<ITradeModel> GetTradesOf(IServiceObject target)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<ITradeModel>(target, QualifiedName.TradesAndChannelViewsAssociation);
            }
        }

        /// <summary>
        /// The get trade of.
        /// </summary>
        /// <param name="target">
        /// The target.
        /// </param>
        /// <returns>
        /// The <see cref="ITradeModel"/>.
        /// </returns>
        public ITradeModel GetTradeOf(IServiceObject target)
        {
            var observableCollection = this.GetTradesOf(target);
            // Only the first associated trade is returned; any further associations are ignored
            // here and by ChangeTradeTo.
            return observableCollection.FirstOrDefault();
        }

        /// <summary>
        /// The change trade to.
        /// </summary>
        /// <param name="target">
        /// The target.
        /// </param>
        /// <param name="newTrade">
        /// The new trade.
        /// </param>
        /// <typeparam name="TServiceObject">
        /// Service object type.
        /// </typeparam>
        public void ChangeTradeTo<TServiceObject>(TServiceObject target, ITradeModel newTrade)
            where TServiceObject : IServiceObject
        {
            // The old trade is read through a separate repository before this one is opened, so
            // the removal below uses an entity loaded elsewhere.
            var oldTrade = this.GetTradeOf(target);
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                if (oldTrade != null)
                {
                    // Only the one trade found above is detached; a target with several trades
                    // keeps the rest.
                    repository.DeleteAssociation(target, oldTrade, QualifiedName.TradesAndChannelViewsAssociation);
                }

                // A null new trade means the target is left with no trade after the old one is
                // removed.
                if (newTrade != null)
                {
                    repository.CreateAssociation(target, newTrade, QualifiedName.TradesAndChannelViewsAssociation);
                }

                // get object name
                var namedTarget = target as INamedEntity;
                // Targets that are not named entities are logged with an empty name.
                string name = string.Empty;
                if (namedTarget != null)
                {
                    name = namedTarget.EntityName;
                }

                // A single save covers both the removal and the new association, so they produce
                // one change-log entry. It runs even when both trades are null.
                repository.SaveChanges("ChangeLogChangedTrade", new LocalizationElement(name));
            }
        }

        /// <summary>
        /// The get trade model.
        /// </summary>
        /// <param name="tradeType">
        /// The trade type.
        /// </param>
        /// <returns>
        /// The <see cref="ITradeModel"/>.
        /// </returns>
        public ITradeModel GetTradeModel(TypedElementSubTypeEnum tradeType)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The repository stays open only for this lookup, and the model is returned after
                // it is disposed.
                return this.GetTradeModel(repository, this.currentProjectProvider.GetCurrentOpenedProject(), tradeType);
            }
        }

        /// <summary>
        /// The get trade model.
        /// </summary>
        /// <param name="repository">
        /// The repository.
        /// </param>
        /// <param name="projectModel">
        /// The project model.
        /// </param>
        /// <param name="tradeType">
        /// The trade type.
        /// </param>
        /// <returns>
        /// The <see cref="ITradeModel"/>.
        /// </returns>
        public ITradeModel GetTradeModel(IRepository repository, IProjectModel projectModel, TypedElementSubTypeEnum tradeType)
        {
            if (projectModel != null)
            {
                // This repeats the entry-point lookup, but uses the caller's repository and
                // project instead of opening a new repository.
                var configuration = repository.GetChildCollection<ITradeModel>(projectModel, QualifiedName.Trades).FirstOrDefault(te => te.Type.Equals(TypedElementTypeEnum.Trade) && te.SubType.Equals(TypedElementSubTypeEnum.TradeCollection));
                if (configuration != null)
                {
                    // Matches on subtype alone; the first child with that subtype wins and its
                    // type is not checked.
                    return repository.GetChildCollection<ITradeModel>(configuration, QualifiedName.Trades).FirstOrDefault(t => t.SubType.Equals(tradeType));
                }
            }

            // Returns null for a null project, a missing visualization configuration, or no trade
            // of that subtype.
            return null;
        }
    }
}
