/*
 * Pairs a display name with an id so projects can be ordered by name; ToString shows the name.
 */
using System;

namespace Selsatia.Sollemex.Core.Project.Managment
{
    public class ProjectSortItem : IComparable
    {
        public ProjectSortItem(string sortName, int id)
        {
            SortName = sortName;
            SortId = id;
        }

        public string SortName { get; set; }

        public int SortId { get; set; }

        /// <summary>
        /// Orders items by SortName, returning 0 for an item with an equal SortName.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ProjectSortItem)
            {
                ProjectSortItem item1 = (ProjectSortItem)obj;

                // The comparison is ordinal, so uppercase sorts before lowercase: "Zeta" comes
                // before "alpha". A null SortName sorts before any string.
                return string.Compare(this.SortName, item1.SortName, StringComparison.Ordinal);
            }

            // Any other object, including null, makes this item sort first.
            return -1;
        }

        public override string ToString()
        {
            return this.SortName;
        }
    }
}
