/*
 * Function entry for a user: id, smart index, name, and checked, enabled and visible state, plus a
 * command to change function access. The alias pins IIdObject to the configuration service client
 * contract.
 */
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.User.Visualization
{
    public interface IUserFunctionViewModel 
    {
        IIdObject Id { get; }

        ISmartIndex SmartIndex { get; }

        string Name { get; }

        bool IsChecked { get; set; }

        bool IsEnabled { get; }

        bool IsVisible { get; }

        ICommand ChangeFunctionAccessCommand { get; }

        /// <summary>
        /// SetFunction is the only member here that accepts a function model.
        /// </summary>
        void SetFunction(IFunctionModel functionModel);
    }
}
