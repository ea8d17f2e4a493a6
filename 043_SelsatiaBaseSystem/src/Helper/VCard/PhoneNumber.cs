/*
 * Holds one telephone entry of a vCard as plain mutable fields: a number string, a preference
 * flag, a phone type, a home/work type and an untyped extra value; no setter checks its input.
 */
using System;

namespace Selsatia.BaseSystem.Helper.VCard
{
    public class PhoneNumber
    {
        private bool pref;
        private PhoneTypes phoneTypes;
        private HomeWorkTypes homeWorkTypes;
        /// <summary>
        /// Typed as object, so it accepts any value, and a reader must cast it back to whatever was
        /// stored.
        /// </summary>
        private object phoneTypesPhoneTypes;
        private string number;

        public bool Pref
        {
            get { return pref; }
            set { pref = value; }
        }

        public String Number
        {
            get { return number; }
            set { number = value; }
        }

        public HomeWorkTypes HomeWorkTypes
        {
            get { return homeWorkTypes; }
            set { homeWorkTypes = value; }
        }

        public object PhoneTypesPhoneTypes
        {
            get { return phoneTypesPhoneTypes; }
            set { phoneTypesPhoneTypes = value; }
        }

        public PhoneTypes PhoneTypes
        {
            get { return phoneTypes; }
            set { phoneTypes = value; }
        }
    }
}
