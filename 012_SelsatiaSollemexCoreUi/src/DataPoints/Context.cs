/*
 * Holds an observable set of data point models for one selection and, on request, re-reads each of
 * them from a fresh repository and passes the result to a callback. Only the two-argument
 * constructor sets that callback and the repository factory, so UpdateDataPointsAction needs an
 * instance built that way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.DataPoints
{
    public class Context : IContext
    {
        private readonly Action<IEnumerable<IDataPointModel>> changeDataPointsAction;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly SelsatiaObservableCollection<IDataPointModel> dataPointModels = new SelsatiaObservableCollection<IDataPointModel>();

        public Context()
        {
        }

        public Context(Action<IEnumerable<IDataPointModel>> changeDataPointsAction, IRepositoryFactory repositoryFactory) : this()
        {
            this.changeDataPointsAction = changeDataPointsAction;
            this.repositoryFactory = repositoryFactory;
        }

        public IObservableCollection<IDataPointModel> Datapoints => this.dataPointModels;

        public void UpdateDataPointsAction()
        {
            var repository = this.repositoryFactory.CreateRepository();

            // Select is deferred, so the lookups by Id run only when the callback enumerates the
            // sequence; models the repository returns as null are dropped.
            var refreshedDps = this.dataPointModels.Select(dp => repository.GetById<IDataPointModel>(dp.Id)).Where(dp => dp != null);

            this.changeDataPointsAction(refreshedDps);
        }

        public bool Remove(IDataPointModel dataPointModel)
        {
            return this.dataPointModels.Remove(dataPointModel);
        }

        public void AddMissingDatapoints(IEnumerable<IDataPointModel> dataPointModels)
        {
            // The parameter shadows the field; each input item not yet contained is appended, so a
            // duplicate in the input is added once.
            dataPointModels.ForEach(newDatapointModel =>
            {
                if (!this.dataPointModels.Contains(newDatapointModel))
                {
                    this.dataPointModels.Add(newDatapointModel);
                }
            });
        }

        public void ClearDatapoints()
        {
            this.dataPointModels.Clear();
        }
    }
}
