using Selsatia.Sollemex.Core.Contracts.Localization;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// A FunctionLoca represents the localization of the name of a dynamic function.
    /// It also contains the feature an dynamic function name depends on.
    /// </summary>
    public interface ILocalizedDefaultChannelNameProvider<out TChannelType> : INotifyPropertyChanged
        where TChannelType : class, IChannelModel
    {

        /// <summary>
        /// The model this view model is based on.
        /// </summary>
        TChannelType Model { get; }

        /// <summary>
        /// A custom clear name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Preprocesses the specified check name.
        /// </summary>
        /// <param name="checkName">Name of the check.</param>
        /// <param name="validity">if set to <c>true</c> [validity].</param>
        string CheckCustomName(string checkName, out bool validity);
    }
}
