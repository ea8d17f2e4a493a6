/*
 * Holds a remote alarm rule model and the rule service, and offers a command that saves the whole
 * rule by passing the model to the service's UpdateRule.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;

    using log4net;

    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Mvvm;

    /// <summary>
    /// TModel is limited to IRemoteAlarmRuleModelBase, so any rule model can be wrapped and passed
    /// to UpdateRule.
    /// </summary>
    public class RemoteAlarmRuleViewModelBase<TModel> : ValidatableBindableBase
        where TModel : IRemoteAlarmRuleModelBase
    {
        public RemoteAlarmRuleViewModelBase(IRemoteAlarmRuleService remoteAlarmRuleService, TModel model)
        {
            this.Model = model;
            this.RemoteAlarmRuleService = remoteAlarmRuleService;
            this.SaveLogicalNameCommand = new RelayCommand(_ => this.SaveModel(), false);
        }

        public TModel Model { get; }
        public ICommand SaveLogicalNameCommand { get; private set; }

        protected IRemoteAlarmRuleService RemoteAlarmRuleService { get; }

        protected void SaveModel()
        {
            // The model is sent as it is, so edits must already be written into it before this
            // runs.
            this.RemoteAlarmRuleService.UpdateRule(this.Model);
        }
    }
}
