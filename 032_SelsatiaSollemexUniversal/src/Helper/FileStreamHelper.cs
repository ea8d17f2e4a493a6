/*
 * Opens a file stream and retries on any failure, optionally adding explicit read and write rules
 * for the built-in Users group. Each failed attempt sleeps 100 ms, so up to 100 attempts block the
 * calling thread for about ten seconds before null is returned. A missing file is retried like a
 * locked one.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class FileStreamHelper
    {
        private const int AmountOfRetries = 100;

        public static FileStream TryOpenFile(string filePath, bool grantUserAccess = false, FileMode fileMode = FileMode.Open, FileAccess fileAccess = FileAccess.Read, FileShare fileShare = FileShare.Read)
        {
            var amountOfRetries = 0;
            FileStream resultStream = null;

            while (amountOfRetries < AmountOfRetries && resultStream == null)
            {
                try
                {
                    resultStream = new FileStream(filePath, fileMode, fileAccess, fileShare);
                    if (grantUserAccess)
                    {
                        // If this throws, resultStream is already set, so the loop ends after one
                        // sleep and returns the open stream.
                        GrantUsersFileAccess(filePath);
                    }
                }
                catch (Exception)
                {
                    amountOfRetries++;
                    // The retry count doubles as the sleep time in milliseconds.
                    Thread.Sleep(AmountOfRetries);
                }
            }

            // The caller owns the stream and must handle null.
            return resultStream;
        }

        private static bool GrantUsersFileAccess(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            var fileSecurity = fileInfo.GetAccessControl();
            
            // Users gets both rules unless an explicit rule already allows Read and Write.
            if (!HasUserReadAndWritePermissionOnFile(filePath))
            {
                fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.Read, AccessControlType.Allow));
                fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.Write, AccessControlType.Allow));
                fileInfo.SetAccessControl(fileSecurity);
            }

            return true;
        }

        private static bool HasUserReadAndWritePermissionOnFile(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            var accessControlList = fileInfo.GetAccessControl();
            // Only explicit rules are read, so access that Users inherits does not count and
            // explicit rules are still added.
            var accessRules = accessControlList.GetAccessRules(true, false, typeof(SecurityIdentifier));
            
            foreach (AuthorizationRule rule in accessRules)
            {
                var fileSystemAccessRule = rule as FileSystemAccessRule;
                if (rule.IdentityReference.Equals(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null)))
                {
                    if (fileSystemAccessRule != null
                        && ((fileSystemAccessRule.FileSystemRights & FileSystemRights.Read) == FileSystemRights.Read)
                        && ((fileSystemAccessRule.AccessControlType.Equals(AccessControlType.Allow))
                        && ((fileSystemAccessRule.FileSystemRights & FileSystemRights.Write) == FileSystemRights.Write))
                        && fileSystemAccessRule.AccessControlType.Equals(AccessControlType.Allow))
                    {
                        return true;
                    }

                    // The check stops at the first Users rule: for example, a Read-only rule
                    // listed first returns false even if a later Users rule allows both.
                    return false;
                }
            }

            return false;
        }
    }
}
