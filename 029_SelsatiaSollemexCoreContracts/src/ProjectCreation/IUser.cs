namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using Selsatia.Sollemex.Core.Contracts.User.Model;

    /// <summary>
    /// Meta data describing a project user
    /// </summary>
    public interface IUser : IEntityItemBase
    {
        /// <summary>
        /// Gets the user login
        /// </summary>
        string Login { get; }

        /// <summary>
        /// Gets the user name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the users role
        /// </summary>
        UserRole Role { get; }
    }
}
