namespace Selsatia.Sollemex.Core.Ui.Service
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Set category and type for given model.
    /// </summary>
    public class SetCategoryAndTypeService : ISetCategoryAndTypeService
    {
        /// <summary>
        /// The entity localizer factory.
        /// </summary>
        private readonly IEntityLocalizerFactory entityLocalizerFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetCategoryAndTypeService"/> class.
        /// </summary>
        /// <param name="entityLocalizerFactory">The entity localizer factory.</param>
        public SetCategoryAndTypeService(IEntityLocalizerFactory entityLocalizerFactory)
        {
            this.entityLocalizerFactory = entityLocalizerFactory;
        }

        /// <inheritdoc/>
        public void SetCategoryAndType(IEntityModel model, Action<string> setCategory, Action<string> setType, IWeakEventListenerHost host = null)
        {
            // A location takes the location category and its own type and then returns, so none of
            // the later checks run for it.
            if (model is ILocationModel locationModel)
            {
                setCategory(Resources.Location);
                this.SetType(locationModel, setType);

                if (host != null)
                {
                    // With a host, the type text is recomputed whenever UiType changes; without
                    // one, it is set only once.
                    PropertyObserverFactory.CreateStatic<ILocationModel>(
                        locationModel,
                        () => locationModel.UiType,
                        type => this.SetType(type, setType)).Register(host);
                }

                return;
            }

            else if (model is IAlarmComponentModel alarmComponentModel)
            {
                setCategory(Resources.Component);
                this.LoadAlarmComponentType(alarmComponentModel, setType, host);
            }

            // This is a separate if and not an else, so a model that is both an alarm component
            // and one of the types below has its category and type set twice, and the later call
            // wins.
            if (model is IPhysicalDeviceModel physicalDeviceModel)
            {
                setCategory(Resources.Device);
                // A device's type is the raw product name with no localization and no change
                // listener.
                setType(physicalDeviceModel.ProductInformation.ProductName);
            }

            else if (model is IFunctionModel functionModel)
            {
                setCategory(Resources.Function);
                this.LoadFunctionType(functionModel, setType, host);
            }

            else if (model is IComponentModel componentModel)
            {
                setCategory(Resources.Component);
                this.LoadComponentType(componentModel, setType, host);
            }

            else if (model is ISubComponentModel subComponentModel)
            {
                setCategory(Resources.SubComponent);
                this.LoadComponentType(subComponentModel, setType, host);
            }

            else if (model is IChannelModel channelModel)
            {
                setCategory(Resources.Channel);
                this.LoadChannelType(channelModel, setType, host);
            }

            else if (model is IChannelRefModel channelRefModel)
            {
                setCategory(Resources.ChannelRef);
                this.LoadChannelRefType(channelRefModel, setType, host);
            }
        }

        /// <summary>
        /// Get a localized type theme.
        /// </summary>
        /// <param name="uiType">The UI type.</param>
        /// <returns>An instance of type <see cref="string"/>.</returns>
        private static string GetLocalizedType(UiTypeEnum uiType)
        {
            // The converter is used outside a binding, so any non-string result becomes null
            // through the as cast.
            return new EnumValueToLocalizedTextConverter().Convert(uiType, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
        }

        /// <summary>
        /// Sets the type.
        /// </summary>
        /// <param name="locationModel">The location model.</param>
        /// <param name="setType">The set type.</param>
        private void SetType(ILocationModel locationModel, Action<string> setType)
        {
            setType(GetLocalizedType(locationModel.UiType));
        }

        /// <summary>
        /// Loads the alarm component type.
        /// </summary>
        /// <param name="alarmComponentModel">The alarm component model.</param>
        /// <param name="setType">The set type.</param>
        private void LoadAlarmComponentType(
            IAlarmComponentModel alarmComponentModel,
            Action<string> setType,
            IWeakEventListenerHost host)
        {
            // The raw URN is shown first as a fallback, and the entity localizer can then replace
            // it with localized text.
            setType(alarmComponentModel.TypeUrn);
            this.entityLocalizerFactory.Create(alarmComponentModel, setType, host);
        }

        /// <summary>
        /// Loads the function type.
        /// </summary>
        /// <param name="functionModel">The function model.</param>
        /// <param name="setType">The set type.</param>
        private void LoadFunctionType(IFunctionModel functionModel, Action<string> setType, IWeakEventListenerHost host)
        {
            setType(functionModel.Urn);
            this.entityLocalizerFactory.Create(functionModel, setType, host);
        }

        /// <summary>
        /// Loads the component type.
        /// </summary>
        /// <param name="componentModel">The component model.</param>
        /// <param name="setType">The set type.</param>
        private void LoadComponentType(IComponentModelBase componentModel, Action<string> setType, IWeakEventListenerHost host)
        {
            setType(componentModel.TypeUrn);
            this.entityLocalizerFactory.Create(componentModel, setType, host);
        }

        /// <summary>
        /// Loads the channel type.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="setType">The set type.</param>
        private void LoadChannelType(IChannelModel channelModel, Action<string> setType, IWeakEventListenerHost host)
        {
            setType(channelModel.TypeUrn);
            this.entityLocalizerFactory.Create(channelModel, setType, host);
        }

        /// <summary>
        /// Loads the channel ref type.
        /// </summary>
        /// <param name="channelRefModel">The channel ref model.</param>
        /// <param name="setType">The set type.</param>
        private void LoadChannelRefType(IChannelRefModel channelRefModel, Action<string> setType, IWeakEventListenerHost host)
        {
            setType(channelRefModel.TypeUrn);
            this.entityLocalizerFactory.Create(channelRefModel, setType, host);
        }
    }
}
