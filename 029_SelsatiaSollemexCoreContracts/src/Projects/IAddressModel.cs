namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <remarks>
    /// A project could contain multiple adress entries.
    /// Address entries could be mapped to location. If no address is assigned to a location-
    /// assume this location is not visible for the user.
    /// Address entries could be assigned to portal users, which are doing administration tasks on the custodies site (trustee)
    /// </remarks>
    public interface IAddressModel : IObservableServiceObject, INamedEntity
    {
        /// <summary>
        /// Unique customer id.
        /// </summary>
        string CustomerId { get; set; }

        /// <summary>
        /// Defines the title ("Herr"/"Frau" or others)
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// First Name
        /// </summary>
        string FirstName { get; set; }

        /// <summary>
        /// Last Name
        /// </summary>
        string LastName { get; set; }

        /// <summary>
        /// Name of the Company
        /// </summary>
        string CompanyName { get; set; }

        /// <summary>
        /// Position in the company this customer is working for
        /// </summary>
        string CompanyPosition { get; set; }

        /// <summary>
        /// Street - address part 1
        /// </summary>
        string Street { get; set; }

        /// <summary>
        /// HouseNumber - address part 2
        /// </summary>
        string HouseNumber { get; set; }

        /// <summary>
        /// Post code - address part 3
        /// </summary>
        string PostCode { get; set; }

        /// <summary>
        /// City - address part 4
        /// </summary>
        string City { get; set; }

        /// <summary>
        /// Country - address part 5
        /// </summary>
        string Country { get; set; }

        /// <summary>
        /// Phone number of the customer.
        /// </summary>
        string PhoneNumber { get; set; }

        /// <summary>
        /// Fax number of the customer.
        /// </summary>
        string FaxNumber { get; set; }

        /// <summary>
        /// Mobile phone number of the customer.
        /// </summary>
        string MobilePhoneNumber { get; set; }

        /// <summary>
        /// E-mail address
        /// </summary>
        string EmailAddress { get; set; }
    }
}
