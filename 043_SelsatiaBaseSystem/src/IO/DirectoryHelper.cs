#region using

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;

#endregion

namespace Selsatia.BaseSystem.IO
{
	/// <summary>
	/// Static helper methods for file system operations.
	/// </summary>
	public class DirectoryHelper
	{
		#region public properties

		/// <summary>
		/// Gets the path of the directory containing the currently execution assembly.
		/// </summary>
		public static string ExecutingAssemblyDirectory
		{
			get
			{
				// Uses the manifest module's path on disk, so it names the folder of this library,
				// not that of the host process.
				return Path.GetDirectoryName(
					Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Removes a specified access rule from a directory.
		/// </summary>
		/// <param name="fileName">Name of the file or directory to get access 
		/// control information about.</param> 
		/// <param name="account">A Windows user account name.</param> 
		/// <param name="rights">Rule to be removed.</param> 
		/// <param name="controlType">A value of the AccessControlType enumeration.</param> 
		public static void RemoveDirectorySecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
		{
			DirectoryInfo dInfo = new DirectoryInfo(fileName);
			DirectorySecurity dSecurity = dInfo.GetAccessControl();
			// RemoveAccessRule only removes rules matching account and control type with rights it
			// can take away; no match leaves the ACL as it was.
			dSecurity.RemoveAccessRule(new FileSystemAccessRule(account, rights, controlType));
			dInfo.SetAccessControl(dSecurity);
		}

		/// <summary>
		/// Adds a specified access rule to a directory.
		/// </summary>
		/// <param name="fileName">Name of the file or directory to get access 
		/// control information about.</param> 
		/// <param name="account">A Windows user account name.</param> 
		/// <param name="rights">Rule to be added.</param> 
		/// <param name="controlType">A value of the AccessControlType enumeration.</param> 
		public static void AddDirectorySecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
		{
			DirectoryInfo dInfo = new DirectoryInfo(fileName);
			DirectorySecurity dSecurity = dInfo.GetAccessControl();
			// The rule is merged into the directory's ACL and written back whole by
			// SetAccessControl.
			dSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
			dInfo.SetAccessControl(dSecurity);
		}

		/// <summary>
		/// Combine array of parts of path to one full file path
		/// </summary>
		/// <param name="pathes">Array of parts of path</param>
		/// <exception cref="ArgumentNullException">Pathes is null(empty)</exception>
		public static string PathCombine(string[] pathes)
		{
			// An empty array returns null; a single element is returned as given, without
			// checking.
			string ret = null;
			if (pathes == null)
			{
				throw new ArgumentNullException("pathes");
			}

			foreach (string path in pathes)
			{
				try
				{
					if (ret == null)
					{
						ret = path;
					}
					else
					{
						// Path.Combine drops everything before a rooted part, e.g. {"a","C:\\b"}
						// gives "C:\\b".
						ret = Path.Combine(ret, path);
					}
				}
				catch (ArgumentNullException)
				{
					// The rethrown exception carries only the offending part as its parameter
					// name; the original stack is lost.
					throw new ArgumentNullException(path);
				}
				catch (ArgumentException)
				{
					throw new ArgumentException(path);
				}
			}
			return ret;
		}

		/// <summary>
		/// Replaces placeholders such as "{CommonAppData}" or "{BuildNumber}" in a path with
		/// machine folders and the assembly version.
		/// </summary>
		public static string SubstitueFilePath(string canonicalizedFilePath, Assembly assembly)
		{
			Dictionary<string, string> substitutes = new Dictionary<string, string>();
			substitutes.Add("{CommonAppData}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
			substitutes.Add("{CommonApplicationData}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
			substitutes.Add("{BuildNumber}", assembly.GetName().Version.ToString());
			foreach (KeyValuePair<string, string> substitute in substitutes)
			{
				// The "$"-prefixed form is replaced first, so "${BuildNumber}" does not leave a
				// stray "$" in front of the value.
				canonicalizedFilePath = canonicalizedFilePath.Replace("$" + substitute.Key, substitute.Value);
				canonicalizedFilePath = canonicalizedFilePath.Replace(substitute.Key, substitute.Value);
			}

			return canonicalizedFilePath;
		}

		#endregion
	}
}
