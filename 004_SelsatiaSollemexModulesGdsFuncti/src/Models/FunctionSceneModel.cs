/*
 * Function scene channel model with no state or behaviour of its own. Everything comes from
 * SceneSetModel, and IFunctionSceneModel lets callers recognise it as a function scene channel.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class FunctionSceneModel : SceneSetModel, IFunctionSceneModel
    {
        /// <summary>
        /// All three arguments go to the base unchanged, and parameterSetsCreator is handed on as a
        /// delegate rather than a built parameter set.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification="Is already validated by base class")]
        public FunctionSceneModel(IIdObject id, IChannelInformation channelInformation, Func<Core.Contracts.Parameter.IParameterSetsModel> parameterSetsCreator)
            : base(id, channelInformation, parameterSetsCreator)
        {
        }
    }
}
