/*
 * Turns AlarmEvent enum members into alarm event view models, using the AlarmEventAttribute placed
 * on each enum field. Create reads each requested member's attribute, builds an AlarmEventModel
 * from its unique name, icon and display name, and passes it with the parent to the injected
 * factory. GetResourceName goes the other way, finding a member's resource key from its unique
 * name. Both use GetAlarmEventAttribute.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

// ReSharper disable once CheckNamespace
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    public class AlarmEvents : IAlarmEvents
    {
        private readonly Func<IAlarmEventModel, IAlarmEventHostModel, IAlarmEventViewModel> createAlarmEventViewModel;

        public AlarmEvents(Func<IAlarmEventModel, IAlarmEventHostModel, IAlarmEventViewModel> createAlarmEventViewModel)
        {
            this.createAlarmEventViewModel = createAlarmEventViewModel;
        }

        /// <summary>
        /// Scans every enum member in declaration order and returns the key of the first
        /// case-sensitive, ordinal name match. If nothing matches, the given name is returned
        /// unchanged.
        /// </summary>
        public static string GetResourceName(string uniqueName)
        {
            foreach (AlarmEvent alarmEvent in Enum.GetValues(typeof(AlarmEvent)))
            {
                AlarmEventAttribute alarmEventAttribute = GetAlarmEventAttribute(alarmEvent);

                if (alarmEventAttribute != null && alarmEventAttribute.UniqueName.Equals(uniqueName))
                {
                    return alarmEventAttribute.RessouceKey;
                }
            }
            return uniqueName;
        }

        /// <summary>
        /// Lazy iterator: the factory runs only while the result is enumerated, and every new
        /// enumeration builds new view models. Members without the attribute are skipped without
        /// notice.
        /// </summary>
        public IEnumerable<IAlarmEventViewModel> Create(IAlarmEventHostModel parent, params AlarmEvent[] events)
        {
            foreach (AlarmEvent alarmEvent in events)
            {
                var alarmEventAttribute = GetAlarmEventAttribute(alarmEvent);

                if (alarmEventAttribute != null)
                {
                    yield return createAlarmEventViewModel(new Model.AlarmEventModel(alarmEventAttribute.UniqueName, alarmEventAttribute.IconRessourceName, alarmEventAttribute.DisplayName), parent);
                }
            }
        }

        private static AlarmEventAttribute GetAlarmEventAttribute(AlarmEvent alarmEvent)
        {
            // The attribute sits on the enum field whose name equals the member's ToString. Only
            // the first attribute found is used.
            FieldInfo field = alarmEvent.GetType().GetField(alarmEvent.ToString());
            AlarmEventAttribute[] attributes = (AlarmEventAttribute[])field.GetCustomAttributes(typeof(AlarmEventAttribute), false);
            if (attributes.Length > 0)
            {
                return attributes[0];
            }

            return null;
        }
    }
}
