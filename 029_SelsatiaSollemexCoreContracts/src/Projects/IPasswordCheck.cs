namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Asks for the project password where needed; the result says whether access was granted.
    /// </summary>
    public interface IPasswordCheck
    {
        /// <summary>
        /// The password check 
        /// </summary>
        /// <param name="projectModel">project to check</param>
        /// <returns>true when project is not protected or user typed correct password</returns>
        IPasswordResult Execute(IProjectModel projectModel);
    }
}
