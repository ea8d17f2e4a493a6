/*
 * Carries one changed property as text: its name, and its values before and after the change.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.ChangeLog
{
    public class EntityChangeLogItemChangedProperty
    {
        public string PropertyName { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }
    }
}
