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
        /// Returns 1 when names match and -1 otherwise, never 0, so equal items do not compare as
        /// equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ProjectSortItem)
            {
                var tmpItem = (ProjectSortItem)obj;

                if (tmpItem.SortName == SortName)
                    return 1;
            }

            return -1;
        }

        /// <summary>
        /// Display text is the sort name.
        /// </summary>
        public override string ToString()
        {
            return SortName;
        }
    }
}
