/*
 * Sortable pair of a display name and a numeric id. It orders by name with ordinal comparison and
 * shows the name as its text.
 */
using System;

namespace Sollemex.LegacyModule.Project.ViewModel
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
                var tmpItem = (ProjectSortItem)obj;

                // Ordinal compares character codes, so "Beta" sorts before "alpha" because 'B'
                // (66) is less than 'a' (97).
                return string.Compare(SortName, tmpItem.SortName, StringComparison.Ordinal);
            }

            // Any argument that is not a ProjectSortItem, including null, makes this item sort
            // before it.
            return -1;
        }

        public override string ToString()
        {
            return SortName;
        }
    }
}
