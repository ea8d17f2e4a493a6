namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a parser for special xml files, which contain all components, which can be inserted in the alarm component
    /// pool.
    /// </summary>
    public interface IAlarmSystemComponentPoolParser
    {
        /// <summary>
        /// Gets all alarm component category items.
        /// </summary>
        IEnumerable<IAlarmComponentPoolCategoryItem> ComponentCategoryItems { get; }

        /// <summary>
        /// Gets all alarm component type items, which are assigned to a category.
        /// </summary>
        IEnumerable<IAlarmComponentPoolTypeItem> ComponentTypeItems { get; }
    }
}
