/*
 * Home-or-work choice and phone types, the latter a flags enum so that values can be combined.
 */
using System;
using Selsatia.BaseSystem.Serialization;

namespace Selsatia.BaseSystem.Helper.VCard
{
    public enum HomeWorkTypes
    {
        Home=1,
        Work=2,
    }

    [Flags]
    public enum PhoneTypes
    {
        Voice = 1,
        Cell = 2,
        Pager = 8,
        Msg = 4,
        Fax = 16,
    }
}
