/*
 * Immutable outcome of an integrity check: a success flag plus a message that defaults to empty.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectIntegrity
{
    public class ProjectIntegrityResult
    {
        public ProjectIntegrityResult(bool success, string message = "")
        {
            this.Success = success;
            this.Message = message;
        }

        public bool Success { get; }

        public string Message { get; }

        /// <summary>
        /// Lets a check return true or false directly, with an empty message.
        /// </summary>
        public static implicit operator ProjectIntegrityResult(bool success)
        {
            return new ProjectIntegrityResult(success);
        }
    }
}
