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
        /// Returns 1 only for an item with an equal SortName and -1 otherwise, so this is not a
        /// consistent ordering: a and b each come before the other.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ProjectSortItem)
            {
                ProjectSortItem item1 = (ProjectSortItem)obj;

                if (item1.SortName == this.SortName)
                {
                    return 1;
                }
            }

            return -1;
        }

        public override string ToString()
        {
            return this.SortName;
        }
    }
}
