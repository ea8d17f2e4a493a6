using Selsatia.Sollemex.Universal.Interfaces;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a packages alarm component model.
    /// </summary>
    public interface IPackageAlarmComponentModel : IPackageModelBase
    {
        /// <summary>
        /// Gets a value indicating whether show catalog entry in catalog (true = <see cref="SystemTypeEnum"/> changes to AlarmContent).
        /// </summary>
        bool ShowInCatalog { get; }

        /// <summary>
        /// Type code (internal code for sorting)
        /// </summary>
        string TypeCode { get; }

        /// <summary>
        /// Gets the package channel models.
        /// </summary>
        IEnumerable<IPackageChannelModel> Channels { get; }

        /// <summary>
        /// Gets the system type.
        /// </summary>
        SystemTypeEnum SystemType { get; }

        /// <summary>
        /// Gets a value indicating whether reset on genuine obvobex commisioning (true = the component is reset on obvobex commisioning for non custom components).
        /// </summary>
        bool ResetOnObvobexCommisioning { get; }

        /// <summary>
        /// Gets the package component order.
        /// </summary>
        IPackageComponentOrder Order { get; }

        /// <summary>
        /// Sets the setting properties.
        /// </summary>
        IDictionary<string, string> SettingProperties { set; }

        /// <summary>
        /// Unlike the int icons on channel and component models, this icon is a string, the same as
        /// on the function model.
        /// </summary>
        string DefaultIcon { get; }

        /// <summary>
        /// Gets the package channel models in collection identified by given urn.
        /// </summary>
        /// <param name="urn"></param>
        /// <returns></returns>
        IEnumerable<IPackageChannelModel> GetChannel(string urn);

        /// <summary>
        /// Gets the component property.
        /// </summary>
        T GetComponentProperty<T>(string key);
    }
}
