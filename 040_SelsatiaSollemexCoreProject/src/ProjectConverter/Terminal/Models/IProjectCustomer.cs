namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the project customer.
    /// </summary>
    public interface IProjectCustomer
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the contact.
        /// </summary>
        string Contact { get; }

        /// <summary>
        /// Gets the street.
        /// </summary>
        string Street { get; }

        /// <summary>
        /// Gets the zip code.
        /// </summary>
        string ZipCode { get; }

        /// <summary>
        /// Gets the city.
        /// </summary>
        string City { get; }

        /// <summary>
        /// Gets the email.
        /// </summary>
        string Email { get; }

        /// <summary>
        /// Gets the clerk.
        /// </summary>
        string Clerk { get; }

        /// <summary>
        /// Gets the installation contact.
        /// </summary>
        string InstallationContact { get; }

        /// <summary>
        /// Gets the location.
        /// </summary>
        string Location { get; }
    }
}
