/*
 * Decides whether a parameter should be shown by walking the chain of groups that enclose it.
 * Groups are gathered from the host's own parameter list and from its parameter sets. The
 * parameter's GroupId is matched against group Ids, and each matched group's own GroupId leads to
 * the next outer group. A parameter counts as visible when every group on that chain is expanded.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Parameter
{
    public class ParameterGroupingService : IParameterGroupingService
    {
        #region IParameterGroupingService

        public IEnumerable<IParameterGroupModel> FilterDependingParameters(IParameterHostBaseModel parameterHost, IParameterModel parameterModel)
        {
            var groupParameters = GetGroupParameter(parameterHost).ToArray();

            if (groupParameters != null)
            {
                return GetRelatedParameter(parameterModel, groupParameters).ToArray();
            }

            return Array.Empty<IParameterGroupModel>();
        }

        public bool CheckVisibility(IParameterHostBaseModel parameterHost, IParameterModel parameterModel)
        {
            var groupParameters = FilterDependingParameters(parameterHost, parameterModel).ToArray();

            if (groupParameters != null)
            {
                if (!groupParameters.IsEmpty())
                {
                    // Every group on the chain must be expanded; for example, an expanded inner
                    // group inside a collapsed outer group gives false.
                    return groupParameters.All(relatedGroupParameter => relatedGroupParameter.Expanded);
                }

                // A parameter whose GroupId matches no collected group is treated as visible.
                return true;
            }

            return true;
        }

        #endregion

        #region Private methods
        private IEnumerable<IParameterGroupModel> GetGroupParameter(IParameterHostBaseModel parameterHost)
        {
            // A host implementing both interfaces contributes groups from both sources,
            // concatenated with its own list first.
            var groupParameters = parameterHost is IGenericParameterHostModel genericParameterHostModel
                ? genericParameterHostModel.Parameters.OfType<IParameterGroupModel>().ToArray()
                : Array.Empty<IParameterGroupModel>();

            // Flattens all parameter sets into one sequence; Distinct drops groups shared by
            // several sets, comparing them with the model's own equality.
            var parameterDependingOnParameterSetGroupParameters = parameterHost is IParameterSetsHostModel parameterSetsHostModel
                ? parameterSetsHostModel.ParameterSetsModel
                .SelectMany(set => set)
                .OfType<IParameterGroupModel>()
                .Distinct()
                .ToArray()
                : Array.Empty<IParameterGroupModel>();

            var allParameters = groupParameters.Concat(parameterDependingOnParameterSetGroupParameters);

            return allParameters.ToArray();
        }

        private IEnumerable<IParameterGroupModel> GetRelatedParameter(IParameterModel parameterModel,
                                                                      params IParameterGroupModel[] groupParameters)
        {
            var groupId = parameterModel.GroupId;

            // When several groups share the Id, the first one in collection order is used.
            var groupParameterModel = groupParameters.FirstOrDefault(groupParameter => groupParameter.Id.Equals(groupId));

            if (groupParameterModel != null)
            {
                // Yields the innermost group first, then the outer ones from the recursion: a
                // parameter in group A, with A inside B, yields A then B.
                yield return groupParameterModel;

                // A group with a blank GroupId ends the chain as the outermost group.
                if (!String.IsNullOrWhiteSpace(groupParameterModel.GroupId))
                {
                    var relatedGroups = GetRelatedParameter(groupParameterModel, groupParameters).ToArray();
                    if (relatedGroups != null)
                    {
                        foreach (var relatedGroup in relatedGroups)
                        {
                            yield return relatedGroup;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
