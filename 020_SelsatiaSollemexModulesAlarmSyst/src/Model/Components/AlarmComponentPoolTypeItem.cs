/*
 * Holds the type URNs and per-category restriction counts of one component pool entry, both copied
 * into new collections in the constructor. The type URNs arrive as names of constant fields on
 * AlarmSystemTypeUrns and are turned into those constants' values by reflection.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    public class AlarmComponentPoolTypeItem : IAlarmComponentPoolTypeItem
    {
        public AlarmComponentPoolTypeItem(IEnumerable<string> typeUrnKeys, IDictionary<AlarmComponentCategory, int> restrictions)
        {
            ComponentTypeUrns = new List<string>();
            Restritions = new Dictionary<AlarmComponentCategory, int>();

            // Each key must be the exact name of a public static field of AlarmSystemTypeUrns; for
            // any other name GetField returns null and the call throws, leaving no object. Input
            // order is kept in the list.
            typeUrnKeys.ForEach(typeUrnKey => ComponentTypeUrns.Add(typeof(AlarmSystemTypeUrns).GetField(typeUrnKey).GetRawConstantValue().ToString()));
            // Copying into a new dictionary means later changes to the caller's dictionary do not
            // reach this item.
            restrictions.ForEach(restriction => Restritions.Add(restriction.Key, restriction.Value));
        }

        public IList<string> ComponentTypeUrns { get; }

        public IDictionary<AlarmComponentCategory, int> Restritions { get; }
    }
}
