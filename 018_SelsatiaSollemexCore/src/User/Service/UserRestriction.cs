/*
 * Reports a fixed maximum user count of 64, computed as 1 + 63.
 */
namespace Selsatia.Sollemex.Core.User.Service
{
    using Contracts.User.Service;

    internal class UserRestriction
        : IUserRestriction
    {
        public int MaxUserCount
        {
            get
            {
                return 1 + 63;
            }
        }
    }
}
