/*
 * Holds the contact and postal data of an address entity in fifteen string properties. Each
 * property is read and written through the base model's keyed Get and Set, under a key equal to
 * the property name. The id is handed to the base at construction, and no value lives in a field
 * of this class.
 */
namespace Selsatia.Sollemex.Core.Project
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;

    public class AddressModel 
        : EntityModelBase
        , IAddressModel
    {
        /// <summary>
        /// Every property is assigned an empty string through its own setter, so a new model reads
        /// empty text for each key instead of depending on what the base returns for a key that was
        /// never set. A property added later needs a line here to get the same start value.
        /// </summary>
        public AddressModel(IIdObject idObject)
               : base(idObject)
        {
            CustomerId = string.Empty;
            Title = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            CompanyName = string.Empty;
            CompanyPosition = string.Empty;
            Street = string.Empty;
            HouseNumber = string.Empty;
            PostCode = string.Empty;
            City = string.Empty;
            Country = string.Empty;
            PhoneNumber = string.Empty;
            FaxNumber = string.Empty;
            MobilePhoneNumber = string.Empty;
            EmailAddress = string.Empty;
        }

        /// <summary>
        /// The key literal in the getter and in the setter must be the same string. If one is
        /// mistyped, a value written through the setter is stored under a key the getter never
        /// reads. The same pattern repeats for each property below, and renaming a property does
        /// not rename its key.
        /// </summary>
        public string CustomerId
        {
            get { return this.Get<string>("CustomerId"); }                 
            set { this.Set(value, "CustomerId"); }
        }

        public string Title
        {
            get { return this.Get<string>("Title"); }
            set { this.Set(value, "Title"); }
        }

        public string FirstName
        {
            get { return this.Get<string>("FirstName"); }
            set { this.Set(value, "FirstName"); }
        }

        public string LastName
        {
            get { return this.Get<string>("LastName"); }
            set { this.Set(value, "LastName"); }
        }

        public string CompanyName
        {
            get { return this.Get<string>("CompanyName"); }
            set { this.Set(value, "CompanyName"); }
        }

        public string CompanyPosition
        {
            get { return this.Get<string>("CompanyPosition"); }
            set { this.Set(value, "CompanyPosition"); }
        }

        public string Street
        {
            get { return this.Get<string>("Street"); }
            set { this.Set(value, "Street"); }
        }

        public string HouseNumber
        {
            get { return this.Get<string>("HouseNumber"); }
            set { this.Set(value, "HouseNumber"); }
        }

        public string PostCode
        {
            get { return this.Get<string>("PostCode"); }
            set { this.Set(value, "PostCode"); }
        }

        public string City
        {
            get { return this.Get<string>("City"); }
            set { this.Set(value, "City"); }
        }

        public string Country
        {
            get { return this.Get<string>("Country"); }
            set { this.Set(value, "Country"); }
        }

        public string PhoneNumber
        {
            get { return this.Get<string>("PhoneNumber"); }
            set { this.Set(value, "PhoneNumber"); }
        }

        public string FaxNumber
        {
            get { return this.Get<string>("FaxNumber"); }
            set { this.Set(value, "FaxNumber"); }
        }

        public string MobilePhoneNumber
        {
            get { return this.Get<string>("MobilePhoneNumber"); }
            set { this.Set(value, "MobilePhoneNumber"); }
        }

        public string EmailAddress
        {
            get { return this.Get<string>("EmailAddress"); }
            set { this.Set(value, "EmailAddress"); }
        }
    }
}
