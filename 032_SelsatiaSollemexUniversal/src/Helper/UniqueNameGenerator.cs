using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class UniqueNameGenerator
    {
        /// <summary>
        /// Creates a unique name by adding a numbered suffix to the base-name e.g. Name 1, Name 2, ...
        /// </summary>
        /// <param name="existingNames">List of existing names to check the new name against.</param>
        /// <param name="baseName">The base name to which the numbers are appended.</param>
        /// <returns>The unique name.</returns>
        public static string CreateUniqueName(List<string> existingNames, string baseName)
        {
            if (existingNames == null)
            {
                throw new ArgumentNullException("existingNames");
            }

            if (string.IsNullOrEmpty(baseName))
            {
                throw new ArgumentNullException("baseName");
            }

            string name;
            int i = 0;

            do
            {
                // Numbering starts at 1: with "Name 1" taken and "Name 2" free, the result is
                // "Name 2"; the base name alone is never returned.
                name = string.Format(CultureInfo.InvariantCulture, "{0} {1}", baseName, (++i).ToString(CultureInfo.InvariantCulture));
            }
            while (existingNames.Contains(name));

            return name;
        }

        /// <summary>
        /// Creates a unique name by adding a numbered suffix to the base-name e.g. Name (1), Name (2), ...
        /// </summary>
        /// <param name="existingNames">List of existing names to check the new name against.</param>
        /// <param name="baseName">The base name to which the numbers are appended.</param>
        /// <returns>The unique name.</returns>
        public static string CreateUniqueCopyName(IEnumerable<string> existingNames, string baseName)
        {
            // Materialized once because the sequence is searched on every loop pass.
            var existingNamesArray = existingNames.ToArray();

            // The base name is returned unchanged when free; otherwise numbering starts at 2, e.g.
            // "Name" taken gives "Name (2)".
            if (!AnyViolations(existingNamesArray, baseName))
            {
                return baseName;
            }

            int count = 2;
            string uniqueName = BuildName(baseName, count);

            while (AnyViolations(existingNamesArray, uniqueName))
            {
                count++;
                uniqueName = BuildName(baseName, count);
            }

            return uniqueName;
        }

        // Checks if there exists anme in array entity 
        private static bool AnyViolations(IEnumerable<string> entity, string name)
        {
            // Ordinal, case-sensitive comparison; a null entry in the list throws.
            return entity.Any(d => d.Equals(name));
        }

        // build name for device copy
        private static string BuildName(string value, int count)
        {
            // An empty base name gives just "(2)", "(3)", ...
            return string.IsNullOrEmpty(value)
                ? string.Format(CultureInfo.CurrentCulture, "({0})", count)
                : string.Format(CultureInfo.CurrentCulture, "{0} ({1})", value, count);
        }
    }
}
