using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal;
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    /// <summary>
    /// Shared part of the alarm component view models: the component's name and hardware id, edited and
    /// saved through the alarm component service.
    /// </summary>
    public class AlarmComponentViewModelBase<TModel, TChannelModel> : ValidatableBindableBase, IAlarmComponentViewModelBase<TModel, TChannelModel>
        where TModel : class, IAlarmComponentModel
        where TChannelModel : class, IChannelModel
    {
        public AlarmComponentViewModelBase(TModel model, TChannelModel channelModel, IAlarmComponentService alarmComponentService, IChannelService channelService, IPropertyValidator nameValidator, IAlarmComponentDefinitionMapper componentDefinitionMapper)
        {
            Model = model;
            ChannelModel = channelModel;
            AlarmComponentService = alarmComponentService;
            ChannelService = channelService;
            NameValidator = nameValidator;
            ComponentDefinitionMapper = componentDefinitionMapper;
            SaveHardwareIdCommand = new RelayCommand(ExecuteSaveHardwareId, o => IsHardewareIdValid(HardwareId) == null);
            IsHardewareIdValid = hardwareId => string.IsNullOrWhiteSpace(hardwareId) ? Properties.Resources.HardwareIdIsMissing : null;
            Name = model.EntityName;
            HardwareId = model.HardwareId;
        }

        public string HardwareId
        {
            get => Get<string>();
            set
            {
                Set(value);
                ErrorsContainer.ClearErrors(() => HardwareId);
                var error = IsHardewareIdValid(value);
                if (error != null)
                {
                    ErrorsContainer.SetErrors(() => HardwareId, new List<string> { error });
                }
            }
        }

        public IIdObject Id => Model.Id;

        public TModel Model { get; }

        public TChannelModel ChannelModel { get; }

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        public IAlarmComponentService AlarmComponentService { get; }

        public ICommand SaveHardwareIdCommand { get; }

        public Func<string, string> IsHardewareIdValid { get; }

        protected IChannelService ChannelService { get; }

        protected IPropertyValidator NameValidator { get; }

        protected IAlarmComponentDefinitionMapper ComponentDefinitionMapper { get; }

        /// <summary>
        /// Nothing is loaded asynchronously here; the awaiter completes at once.
        /// </summary>
        public TaskAwaiter GetAwaiter() => System.Threading.Tasks.Task.CompletedTask.GetAwaiter();

        /// <summary>
        /// Pairs the component with the edited hardware id when it differs from the stored one.
        /// </summary>
        private void ExecuteSaveHardwareId(object parameter)
        {
            if (Model.HardwareId != HardwareId)
            {
                AlarmComponentService.PairComponent(Model, HardwareId);
            }
        }
    }
}
