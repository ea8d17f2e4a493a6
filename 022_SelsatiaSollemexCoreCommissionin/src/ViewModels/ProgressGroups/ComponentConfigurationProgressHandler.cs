/*
 * Listens for component sub-state change events and turns each one into a progress update for the
 * matching configuring group of the device's progress provider. The event's state string is
 * converted to a configuring group. The group's sub-state list and the components' current states
 * are then fed to a calculator obtained from the delegate on each event. The resulting percentage,
 * the finished count and the component count go to the provider. The converter class below maps
 * numeric strings to defined enum values.
 */
using Autofac;
using Selsatia.Sollemex.Core.Commissioning.Models.Events;
using Selsatia.Sollemex.Universal.Collections;
using Prism.Events;
using System;
using System.ComponentModel;
using System.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal class ComponentConfigurationProgressHandler : IStartable, IComponentConfigurationProgressHandler
    {
        #region Private Fields
        private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(ConfiguringProgressGroupEnum));
        private readonly IEventAggregator aggregator;
        private readonly ICommissioningProgressProviderFactory progressProviderFactory;
        private readonly Func<IDefaultProgressCalculator> defaultProgressCalculator;
        #endregion

        #region Public Constructors
        public ComponentConfigurationProgressHandler(IEventAggregator aggregator, ICommissioningProgressProviderFactory progressProviderFactory, Func<IDefaultProgressCalculator> defaultProgressCalculator)
        {
            this.aggregator = aggregator;
            this.progressProviderFactory = progressProviderFactory;
            this.defaultProgressCalculator = defaultProgressCalculator;
        }
        #endregion

        #region Public Methods
        public void Start()
        {
            // Autofac calls Start when the container is built, so the subscription exists from
            // then on.
            aggregator.GetEvent<ComponentsSubStateChangedEvent>().Subscribe(OnComponentsStateChanged);
        }
        #endregion

        #region Private Methods
        private void OnComponentsStateChanged(ComponentsSubStateChangedEventArgs obj)
        {
            var provider = progressProviderFactory.GetOrCreate(obj.DeviceId);
            // If the state does not convert to a group, the result is null and the event is
            // ignored.
            var group = GetGroup(obj.CommissioningState);

            if (group != null)
            {
                var @enum = group.GetValueOrDefault();
                var substates = provider.GetSubStates(@enum);

                var result = defaultProgressCalculator.Invoke().CalculateProgress(substates, obj.CurrentStates.ToArray());
                // The component count passed on is the number of current states, the same total
                // the calculator divides by.
                provider.Update(@enum, result.GetProgress(), result.GetFinishedComponents(), obj.CurrentStates.Count());
            }
        }

        private ConfiguringProgressGroupEnum? GetGroup(string objCommissioningState)
        {
            var convertFrom = Converter.ConvertFrom(objCommissioningState);
            // Casting a null result to the nullable enum gives null rather than throwing.
            return (ConfiguringProgressGroupEnum?)convertFrom;
        }
        #endregion
    }

    public class ConfiguringProgressGroupEnumConverter : TypeConverter
    {
        #region Public Methods
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(ConfiguringProgressGroupEnum);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            int option;
            // Accepts only a numeric string whose value is a defined member; non-numeric text or a
            // number outside the enum's values returns null instead of throwing.
            if (int.TryParse((string)value, out option) && Enum.GetValues(typeof(ConfiguringProgressGroupEnum)).Cast<int>().Contains(option))
            {
                return (ConfiguringProgressGroupEnum)option;
            }
            return null;
        }
        #endregion
    }
}
