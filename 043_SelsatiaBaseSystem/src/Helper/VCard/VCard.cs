/*
 * Holds the contents of one vCard contact as mutable properties: name parts, job details, birthday
 * and revision times, a note, and lists of phones, web addresses, postal addresses and emails.
 * Each property reads and writes its backing field directly with no validation, so filling a card
 * means setting properties or adding to the lists in any order.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.BaseSystem.Helper.VCard
{
    public class VCard
    {
        private string formattedName;
        private string suffix;
        private string surname;
        private string givenName;
        private string middleName;
        private string prefix;
        private string title;
        private string department;
        /// <summary>
        /// Birthday and revision are non-nullable DateTime values, so a card where neither is set
        /// reports DateTime.MinValue rather than an absent value.
        /// </summary>
        private DateTime birthday;
        private DateTime rev;
        private string org;
        private List<PhoneNumber> phones;
        private List<Url> urls;
        private string role;
        private string note;
        private List<Address> addresses;
        private List<EmailAddress> emails;

        /// <summary>
        /// The four lists start empty, so callers can add entries at once without a null check;
        /// they stay non-null unless a setter later assigns null.
        /// </summary>
        public VCard()
        {
            urls = new List<Url>();
            addresses = new List<Address>();
            emails = new List<EmailAddress>();
            phones = new List<PhoneNumber>();
        }

        public string FormattedName
        {
            get { return formattedName; }
            set { formattedName = value; }
        }

        public string Surname
        {
            get { return surname; }
            set { surname = value; }
        }

        public string GivenName
        {
            get { return givenName; }
            set { givenName = value; }
        }

        public string MiddleName
        {
            get { return middleName; }
            set { middleName = value; }
        }

        public string Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }

        public string Suffix
        {
            get { return suffix; }
            set { suffix = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Department
        {
            get { return department; }
            set { department = value; }
        }

        public DateTime Birthday
        {
            get { return birthday; }
            set { birthday = value; }
        }

        public DateTime Rev
        {
            get { return rev; }
            set { rev = value; }
        }

        public string Org
        {
            get { return org; }
            set { org = value; }
        }

        /// <summary>
        /// The getter returns the live list, so adding to it changes the card itself; the setter
        /// stores the caller's list as given, without copying it.
        /// </summary>
        public List<PhoneNumber> Phones
        {
            get { return phones; }
            set { phones = value; }
        }

        /// <summary>
        /// Exposes the urls field under the name URLList, backed by the list created in the
        /// constructor.
        /// </summary>
        public List<Url> URLList
        {
            get { return urls; }
            set { urls = value; }
        }

        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        public string Role
        {
            get { return role; }
            set { role = value; }
        }

        public List<Address> Addresses
        {
            get { return addresses; }
            set { addresses = value; }
        }

        public List<EmailAddress> Emails
        {
            get { return emails; }
            set { emails = value; }
        }
    }
}
