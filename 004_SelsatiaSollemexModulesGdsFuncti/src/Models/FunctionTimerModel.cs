/*
 * Function timer channel model that inherits all state and behaviour from SwitchTimeSetModel and
 * exposes it as IFunctionTimerModel. Its constructor only forwards its arguments.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class FunctionTimerModel : SwitchTimeSetModel, IFunctionTimerModel
    {
        /// <summary>
        /// Nothing is checked here, so a null id, channel information or creator reaches the base
        /// constructor as it is.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification="Is already validated by base class")]
        public FunctionTimerModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator) 
            : base(id, channelInformation, parameterSetsCreator)
        {
        }
    }
}
