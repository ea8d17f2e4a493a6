/*
 * Builds a path inside a TestFiles folder next to the calling assembly, in a subfolder named after
 * that assembly.
 */
using System;
using System.IO;
using System.Reflection;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Universal.Helper
{
    public static class FilesPathService
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(FilesPathService));

        public static string GetPath(params string[] filePaths)
        {
            var assemblyPath = Path.GetFullPath(new Uri(Assembly.GetCallingAssembly().CodeBase).LocalPath);
            Log.InfoFormat("GetPath returned {0}", assemblyPath);

            var testFileFolder = Path.Combine(
                Path.GetDirectoryName(assemblyPath), "TestFiles", Path.GetFileNameWithoutExtension(assemblyPath));
            var testFile = Path.Combine(filePaths);
            // For example, with a caller at "C:\bin\Foo.Tests.dll", ("a", "b.xml") gives
            // "C:\bin\TestFiles\Foo.Tests\a\b.xml".
            return Path.Combine(testFileFolder, testFile);
        }
    }
}
