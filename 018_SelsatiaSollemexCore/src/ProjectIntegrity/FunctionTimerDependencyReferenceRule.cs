/*
 * Checks function timers for scene data points that can no longer be resolved, and optionally
 * repairs them by clearing the timer. Validate and CheckAndRepair share Check, which differ only
 * in the repair flag. For each timer, Check visits every associated function and looks up that
 * function's related data points through the function service or the channel tree. It then reports
 * scene data points that are missing from the repository, and scene data points that match none of
 * the function's related data points. Only scene data points whose entity id is a GUID take part
 * in either check. Check is a lazy iterator, so nothing is reported or repaired until the caller
 * enumerates the result.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
    public class FunctionTimerDependencyReferenceRule : 
                 ProjectIntegrityRuleBase<IFunctionTimerModel>, 
                 IProjectIntegrityRepairer
    {
        private readonly IFunctionService functionService;

        public FunctionTimerDependencyReferenceRule(IFunctionService functionService)
        {
            this.functionService = functionService;
        }

        public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            return Check(objectsToBeChecked, repository, false);
        }

        public IEnumerable<string> CheckAndRepair(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            return Check(objectsToBeChecked, repository, true);
        }

        /// <summary>
        /// Messages are built per function, so a timer linked to two functions reports the same
        /// broken link twice in validate mode.
        /// </summary>
        private IEnumerable<string> Check(IList<IServiceObject> objectsToBeChecked, IRepository repository, bool repair)
        {
            foreach (var functionTimerModel in GetObjectsToCheck(objectsToBeChecked))
            {
                foreach (var functionModel in repository.GetAssociatedEntities<IFunctionModel>(functionTimerModel, QualifiedNames.AssociationFunctionTimerToFunction))
                {
                    // Materialised once per function, because HasDatapointsWithoutView scans this
                    // list once for every scene data point.
                    var relatedDatapoints = GetRelatedDatapoints(repository, functionModel).ToList();

                    foreach (var sceneDataPoint in GetBrokenDatapointLinks(functionTimerModel, repository))
                    {
                        yield return MessageOrRepair(functionTimerModel, repository,
                            repair,
                            "FunctionTimerDependencyReferenceRule: the function timer data point id " +
                            sceneDataPoint.EntityId +
                            " could not be found in project! Function: '" + functionModel.Id?.Id + "/" +
                            functionModel.EntityName + "'.");
                        // In repair mode the first broken link has already cleared all scene data
                        // points and saved the timer, so there is nothing left to report for this
                        // function.
                        if (repair)
                        {
                            break;
                        }
                    }

                    // Runs after a possible repair; a cleared timer has no scene data points left,
                    // so this check then finds nothing.
                    if (HasDatapointsWithoutView(functionTimerModel, relatedDatapoints))
                    {
                        yield return MessageOrRepair(functionTimerModel, repository,
                            repair,
                            "FunctionTimerDependencyReferenceRule: at least one function timer scene set datapoint " +
                            "has no corresponding data point view! Function: '" + functionModel.Id?.Id + "/" +
                            functionModel.EntityName + "'.");
                    }
                }
            }
        }

        /// <summary>
        /// In validate mode the message is returned unchanged. In repair mode the timer's scene
        /// data points and any timer configurations are emptied and saved at once through the
        /// repository, and the message says so.
        /// </summary>
        private string MessageOrRepair(IFunctionTimerModel functionTimerModel, IRepository repository, bool repair, string message)
        {
            if (!repair)
            {
                return message;
            }

            functionTimerModel.SceneDataPoints.Clear();
            functionTimerModel.TimerConfigurations?.Clear();
            repository.Update(functionTimerModel);
            repository.SaveChanges(false);
            return message + " The  function timer was cleared.";
        }

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(FunctionTimerDependencyReferenceRule));

        /// <summary>
        /// A scene data point counts as broken when no cached data point model exists for its
        /// entity id.
        /// </summary>
        private IEnumerable<ISceneDataPoint> GetBrokenDatapointLinks(IFunctionTimerModel functionTimerModel,
                                                                   IRepository repository)
        {
            foreach (var sceneDataPoint in GetSceneDataPoints(functionTimerModel))
            {
                if (!string.IsNullOrWhiteSpace(sceneDataPoint.EntityId))
                {
                    Log.Warn($"The scene data point {sceneDataPoint} has corrupt EntityId {sceneDataPoint.EntityId}");
                }

                var dataPointModel = repository.GetCachedModelById<IDataPointModel>(sceneDataPoint.EntityId);
                if (dataPointModel == null)
                {
                    yield return sceneDataPoint;
                }
            }
        }

        /// <summary>
        /// True as soon as one GUID scene data point matches the id of none of the related data
        /// points. For example, scene ids {A, B} against related data points {A} give true because
        /// of B.
        /// </summary>
        private bool HasDatapointsWithoutView(
            IFunctionTimerModel functionTimerModel, 
            IList<IDataPointModel> relatedDatapoints)
        {
            var sceneDataPoints = GetSceneDataPoints(functionTimerModel);

            foreach (var sceneDataPoint in sceneDataPoints)
            {
                if (!relatedDatapoints.Any(datapoint =>
                    datapoint.Id.Id.Equals(sceneDataPoint.EntityId)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Entries whose entity id is not a GUID are skipped silently, so both checks ignore them.
        /// </summary>
        private IEnumerable<ISceneDataPoint> GetSceneDataPoints(IFunctionTimerModel functionTimerModel)
        {
            var sceneDataPoints = functionTimerModel.SceneDataPoints;

            foreach (var sceneDataPoint in sceneDataPoints)
            {
                if (GuidHelper.IsGuid(sceneDataPoint.EntityId))
                {
                    yield return sceneDataPoint;
                }
            }
        }

        /// <summary>
        /// The related data points depend on the function's assignment mode. In data point mode
        /// they are the data points behind the function's data point views. In channel mode they
        /// are the children of the single associated channel whose type matches the function's
        /// channel type. SingleOrDefault throws if more than one channel matches. Any other mode
        /// yields nothing. Data points with a null or blank id are dropped in both branches.
        /// </summary>
        private IEnumerable<IDataPointModel>
            GetRelatedDatapoints(IRepository repository, IFunctionModel functionModel)
        {
            if (functionModel.AssignmentSelection == DataAssignmentSelection.Datapoint)
            {
                var dataPoints = functionService.GetDatapointviews(functionModel)
                    .Select(datapointviewModel =>
                        functionService.GetAssociatedDataPoint(datapointviewModel));

                foreach (var dataPoint in dataPoints)
                {
                    if (!string.IsNullOrWhiteSpace(dataPoint?.Id?.Id))
                    {
                        yield return dataPoint;
                    }
                }
            }
            else if (functionModel.AssignmentSelection == DataAssignmentSelection.Channel)
            {
                var channel = functionService.GetAssociatedChannels(functionModel)
                    .SingleOrDefault(channelModel =>
                        channelModel.TypeUrn == functionModel.ChannelTypeUrn);

                if (channel != null)
                {
                    var dataPoints = repository.GetChildren<IDataPointModel>(channel, QualifiedNames.AssociationChannelToDatapoint);
                    foreach (var dataPoint in dataPoints)
                    {
                        if (!string.IsNullOrWhiteSpace(dataPoint?.Id?.Id))
                        {
                            yield return dataPoint;
                        }
                    }
                }
            }
        }
    }
}
