/*
 * Sends each request to every injected controller in sequence order. Requests cover navigation
 * lookup, collecting the objects that use a data point, and removing references to data points.
 * The channel overloads gather a channel's Functions, Actions and Indicators child collections and
 * feed the combined data points into the sequence overload. The nested class does the same for the
 * DatapointViews of a channel view.
 */
namespace Selsatia.Sollemex.Core.DataPoints
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Resolves and removes the references to data points that became invalid.
    /// </summary>
    public class ResolveDataPointInvalidityService : IResolveDataPointInvalidityService
    {
        /// <summary>
        /// Represents the data point model controller.
        /// </summary>
        private readonly IEnumerable<IDataPointUsedByController> dataPointModelUsedByControllers;

        public ResolveDataPointInvalidityService(IEnumerable<IDataPointUsedByController> dataPointModelUsedByControllers)
        {
            this.dataPointModelUsedByControllers = dataPointModelUsedByControllers;
        }

        /// <summary>
        /// The implementation of <see cref="IResolveDataPointInvalidityService.GetNavigationInformation"/>.
        /// </summary>
        /// <param name="dataPoints">
        /// The data point model.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{INavigationInformation}"/>.
        /// </returns>
        public IEnumerable<INavigationInformation> GetNavigationInformation(IEnumerable<IDataPointModel> dataPoints)
        {
            IList<INavigationInformation> allProperties = new List<INavigationInformation>();

            // The query is deferred and runs in the loop below. For each data point, controllers
            // are asked in order until one returns information whose GetState is true; later
            // controllers are not asked. Example: if the first controller reports false and the
            // second true, the second one's information is used.
            IEnumerable<INavigationInformation> allNavigationInformation =
                dataPoints.Select(
                    dataPointModel =>
                        this.dataPointModelUsedByControllers.Select(
                                controller => controller.GetNavigationInformation(dataPointModel))
                            .FirstOrDefault(nav => nav.GetState()));

            foreach (INavigationInformation navigationInformation in allNavigationInformation)
            {
                // FirstOrDefault yields null when no controller reported a true state. Those
                // entries are dropped, so the result holds at most one entry per data point and
                // may be shorter than the input.
                if (navigationInformation != null && navigationInformation.GetState())
                {
                    allProperties.Add(navigationInformation);
                }
            }

            return allProperties;
        }

        /// <summary>
        /// The implementation of <see cref="IResolveDataPointInvalidityService.GetUsingObjects"/>.
        /// </summary>
        /// <param name="dataPointModel">
        /// The data point model.
        /// </param>
        /// <returns>
        /// An <see cref="IEnumerable{T}"/>.
        /// </returns>
        public IEnumerable<IServiceObject> GetUsingObjects(IDataPointModel dataPointModel)
        {
            // Concatenates the results of all controllers in order without removing duplicates;
            // the second argument is always null here.
            var result = new List<IServiceObject>();

            foreach (IDataPointUsedByController controller in this.dataPointModelUsedByControllers)
            {
                result.AddRange(controller.GetUsingObjects(dataPointModel, null));
            }

            return result;
        }

        /// <summary>
        /// The implementation of <see cref="IResolveDataPointInvalidityService.RemoveReferences"/>.
        /// </summary>
        /// <param name="dataPointModel">
        /// The data point model.
        /// </param>
        /// <param name="repository">
        /// The repository.
        /// </param>
        public void RemoveReferences(IDataPointModel dataPointModel, IRepository repository)
        {
            // Each controller gets the data point in turn, even after an earlier one has removed
            // its references.
            foreach (IDataPointUsedByController controller in this.dataPointModelUsedByControllers)
            {
                controller.RemoveDataPointReferences(dataPointModel, repository);
            }
        }

        /// <summary>
        /// The implementation of <see cref="IResolveDataPointInvalidityService.RemoveReferences"/>.
        /// </summary>
        /// <param name="dataPointModels">
        /// The data point model.
        /// </param>
        /// <param name="repository">
        /// The repository.
        /// </param>
        public void RemoveReferences(IEnumerable<IDataPointModel> dataPointModels, IRepository repository)
        {
            foreach (var controller in this.dataPointModelUsedByControllers)
            {
                // ToArray runs inside the loop, so a lazy input such as the channel query is
                // enumerated again for each controller, and each controller gets its own array.
                controller.RemoveDataPointReferences(dataPointModels.ToArray(), repository);
            }
        }

        public void RemoveReferences(IChannelModel channelModel, IRepository repository)
        {
            // Collections the repository returns as null are skipped. Example: two functions, no
            // actions collection and one indicator give three data points. The query stays
            // unevaluated until the overload it is passed to enumerates it.
            var qualifiedNames = new[]
            {
                QualifiedName.Functions,
                QualifiedName.Actions,
                QualifiedName.Indicators
            }.Select(
                qualifiedName => repository.GetChildCollection<IDataPointModel>(channelModel, qualifiedName))
                .Where(collection => collection != null).SelectMany(collection => collection);

            this.RemoveReferences(qualifiedNames, repository);
        }

        public void RemoveReferences(IEnumerable<IChannelModel> channelModels, IRepository repository)
        {
            // Each channel is handled on its own, so every controller is called once per channel.
            foreach (IChannelModel channelModel in channelModels)
            {
                this.RemoveReferences(channelModel, repository);
            }
        }

        internal class ResolveDataPointviewInvalidityService : IResolveDataPointviewInvalidityService
        {
            private readonly IEnumerable<IDataPointviewUsedByController> dataPointviewModelUsedByControllers;

            public ResolveDataPointviewInvalidityService(IEnumerable<IDataPointviewUsedByController> dataPointviewModelUsedByControllers)
            {
                this.dataPointviewModelUsedByControllers = dataPointviewModelUsedByControllers;
            }

            public void RemoveReferences(IChannelviewModel channelView, IRepository repository)
            {
                // Passes the DatapointViews child collection to every controller; a null collection
                // is handed on unchecked.
                this.RemoveReferences(repository.GetChildCollection<IDatapointviewModel>(channelView, QualifiedName.DatapointViews), repository);
            }

            /// <summary>
            /// The same sequence object goes to each controller without being copied.
            /// </summary>
            private void RemoveReferences(IEnumerable<IDatapointviewModel> datapointViews, IRepository repository)
            {
                foreach (IDataPointviewUsedByController controller in this.dataPointviewModelUsedByControllers)
                {
                    controller.RemoveDataPointReferences(datapointViews, repository);
                }
            }
        }
    }
}
