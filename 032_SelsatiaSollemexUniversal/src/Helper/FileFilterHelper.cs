/*
 * Builds file-dialog filter strings of the form "Description (*.a,*.b)|*.a;*.b" and chains them
 * with '|'. Extensions may be given with or without a leading dot.
 */
using System.Linq;

namespace Selsatia.Sollemex.Universal.Helper
{
    public static class FileFilterHelper
    {
        public static string AppendMultipleFilesFilter(
            this string filter, string description, params string[] extensions)
        {
            // The result is appended after '|'. For example,
            // CreateAllFilesFilter("All").AppendSingleFileFilter("Text", "txt") gives "All
            // (*.*)|*.*|Text (*.txt)|*.txt".
            return filter + "|" + CreateMultipleFilesFilter(description, extensions);
        }

        public static string AppendSingleFileFilter(
            this string filter, string description, string extension)
        {
            return filter + "|" + CreateSingleFileFilter(description, extension);
        }

        public static string AppendAllFilesFilter(this string filter, string description)
        {
            return filter + "|" + CreateAllFilesFilter(description);
        }

        public static string CreateMultipleFilesFilter(
            string description, params string[] extensions)
        {
            var extension = CreateFilterList(",", extensions);
            var pattern = CreateFilterList(";", extensions);

            return description + " (" + extension + ")|" + pattern;
        }

        public static string CreateSingleFileFilter(string description, string extension)
        {
            return description + " (*" + ValidateExtension(extension) + ")|*" +
                   ValidateExtension(extension);
        }

        public static string CreateAllFilesFilter(string description)
        {
            return description + " (*.*)|*.*";
        }

        private static string CreateFilterList(string separator, params string[] extensions)
        {
            // Aggregate has no seed, so the first extension is used bare and "*" plus a dot are
            // added to it afterwards. For example, ["txt","csv"] with ";" becomes "txt;*.csv" and
            // then "*.txt;*.csv". An empty array throws InvalidOperationException.
            var result = extensions.Aggregate((previous, add) => previous + separator + "*" + ValidateExtension(add));
            return "*" + ValidateExtension(result.StartsWith(separator) ? result.Substring(1) : result);
        }

        private static string ValidateExtension(string extension)
        {
            return extension.StartsWith(".") ? extension : "." + extension;
        }
    }
}
