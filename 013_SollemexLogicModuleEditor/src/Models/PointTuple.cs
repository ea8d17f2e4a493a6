/*
 * Holds one connection segment's end point and whether that segment can be moved. The copy
 * constructor duplicates both values, so a copied list does not share instances with its source.
 */
#region Using Directives

using System;
using System.Windows;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    public class PointTuple
    {
        public PointTuple()
        {
        }

        public PointTuple(PointTuple source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            this.EndPoint = source.EndPoint;
            this.IsMoveable = source.IsMoveable;
        }

        public Point EndPoint { get; set; }

        public bool IsMoveable { get; set; }
    }
}
