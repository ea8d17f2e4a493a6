using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.Service
{
    /// <summary>
    /// The trades of a project and which trade an entity belongs to (implemented by the visualization module's TradeService).
    /// </summary>
    public interface ITradeService
    {
        ITradeModel GetTradeEntryPoint();

        void Update(ITradeModel model, string changeLogKey = "ChangeLogUpdatedTrade");

        IObservableCollection<ITradeModel> GetAllTrades();

        TypedElementSubTypeEnum GetTradeType(string trade);

        IObservableCollection<ITradeModel> GetTradesOf(IServiceObject target);

        ITradeModel GetTradeOf(IServiceObject target);

        void ChangeTradeTo<TServiceObject>(TServiceObject target, ITradeModel newTrade)
            where TServiceObject : IServiceObject;

        ITradeModel GetTradeModel(TypedElementSubTypeEnum tradeType);

        ITradeModel GetTradeModel(IRepository repository, IProjectModel projectModel, TypedElementSubTypeEnum tradeType);
    }
}
