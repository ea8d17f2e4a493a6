/*
 * Extension and static helpers that walk WPF trees. Upward searches look for an ancestor of a
 * type, bounded by a step count, a reference object or the main window. Downward searches collect
 * descendants of a type through the visual tree. Where an element has no visual children, they
 * fall back to a StackPanel's Children or to the logical tree.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Selsatia.Sollemex.Interactivity
{
    public static class UiHelper
    {
        /// <summary>
        /// Returns the start itself when it is a T other than refObject; otherwise it climbs visual
        /// parents, skipping refObject. It stops with null at the root or at an object that is
        /// neither Visual nor Visual3D. Example: from a Button inside a Grid inside a Window, T
        /// Grid gives that Grid, and passing that Grid as refObject gives the next Grid above it or
        /// null.
        /// </summary>
        public static T GetVisualParent<T>(this object childObject, object refObject = null) where T : Visual
        {
            DependencyObject depObj = childObject as DependencyObject;

            while(depObj != null && ((!(depObj is T) || depObj == refObject) && (depObj is Visual || depObj is Visual3D)))
            {
                depObj = VisualTreeHelper.GetParent(depObj);
            }
            return depObj as T;
        }
        /// <summary>
        /// Climbs at most distance steps, using the visual parent for Visuals and the content or
        /// logical parent otherwise, until it reaches an object whose type is named PopupRoot.
        /// </summary>
        public static DependencyObject GetPopupRoot(int distance, object childObject)
        {
            DependencyObject depObj = childObject as DependencyObject;

            while(depObj != null && (depObj.GetType().Name != "PopupRoot" && distance > 0))
            {
                distance--;
                depObj = depObj is Visual ? VisualTreeHelper.GetParent(depObj) : GetParent(depObj);
            }
            // Null whenever the step budget reaches zero, so a distance of 0 always returns null;
            // a climb that runs past the top of the tree also returns null.
            if(distance <= 0)
            {
                // Not found
                return null;
            }
            return depObj;
        }

        /// <summary>
        /// Bounded variant: it checks the start and at most distance ancestors, and returns null if
        /// none of them is a T.
        /// </summary>
        public static T GetVisualParent<T>(int distance, object childObject) where T : Visual
        {
            DependencyObject depObj = childObject as DependencyObject;

            while(depObj != null && (!(depObj is T) && distance > 0))
            {
                distance--;
                depObj = VisualTreeHelper.GetParent(depObj);
            }
            return depObj as T;
        }

        /// <summary>
        /// Collects every ancestor of type T, nearest first. The starting object is never included
        /// because the loop climbs before it tests.
        /// </summary>
        public static List<T> GetVisualParents<T>(this object parentObject, object refObject = null) where T : DependencyObject
        {
            List<T> vParent = new List<T>();
            DependencyObject depObj = parentObject as DependencyObject;

            // The loop stops at the root, or at MainWindow when refObject is MainWindow.
            while(depObj != null && (!depObj.Equals(Application.Current.MainWindow) || depObj != refObject))
            {
                depObj = VisualTreeHelper.GetParent(depObj);
                if(depObj is T)
                {
                    vParent.Add(depObj as T);
                }
            }
            return vParent;
        }

        /// <summary>
        /// Lazy depth-first pre-order: each matching child is yielded before the matches below it,
        /// and matches nested inside matches are included; the element itself never is.
        /// </summary>
        public static IEnumerable<T> GetVisualChildren<T>(this DependencyObject element) where T :
            DependencyObject
        {
            int childCount = VisualTreeHelper.GetChildrenCount(element);
            if(childCount > 0)
            {
                for(var i = 0; i < childCount; i++)
                {

                    var dep = VisualTreeHelper.GetChild(element, i);
                    var child = dep as T;


                    if(child != null)
                    {
                        yield return child;
                    }
                    foreach(var childOfChild in GetVisualChildren<T>(dep))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Eager depth-first collection that limits descent by counting elements whose type derives
        /// strictly from match, since IsSubclassOf is false for match itself. When the count drives
        /// distance below zero, that element stays in the result, added by its parent, but its
        /// children are not searched. Example: distance 0 stops below the first derived element on
        /// each path.
        /// </summary>
        public static List<T> GetVisualChildrenUntilTypeMatch<T>(this DependencyObject element, System.Type match, int distance) where T :
            DependencyObject
        {
            List<T> result = new List<T>();

            if(element.GetType().IsSubclassOf(match))
            {
                distance--;
            }

            if(distance > -1)
            {
                int childCount = VisualTreeHelper.GetChildrenCount(element);
                if(childCount > 0)
                {
                    for(int i = 0; i < childCount; i++)
                    {

                        var dep = VisualTreeHelper.GetChild(element, i);
                        T child = dep as T;


                        if(child != null)
                        {
                            result.Add(child);
                        }
                        result.AddRange(GetVisualChildrenUntilTypeMatch<T>(dep, match, distance));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Eager depth-first list of T descendants. The StackPanel fallback below applies at every
        /// level, so the search goes on from each panel child even where the visual tree shows
        /// none.
        /// </summary>
        public static List<T> GetVisualChildrenWithAllChildren<T>(DependencyObject element) where T :
            DependencyObject
        {
            List<T> result = new List<T>();
            int childCount = VisualTreeHelper.GetChildrenCount(element);
            if(childCount > 0)
            {
                for(int i = 0; i < childCount; i++)
                {

                    var dep = VisualTreeHelper.GetChild(element, i);
                    T child = dep as T;


                    if(child != null)
                    {
                        result.Add(child);
                    }
                    result.AddRange(GetVisualChildrenWithAllChildren<T>(dep));
                }
            }
            else
            {
                // No direct children check for StackPanel
                StackPanel panel = element as StackPanel;
                if(panel != null)
                {
                    foreach(DependencyObject t in panel.Children)
                    {
                        DependencyObject dep = (t);
                        if(dep is T)
                        {
                            result.Add(dep as T);
                        }
                        if(dep != null)
                        {
                            result.AddRange(GetVisualChildrenWithAllChildren<T>(dep));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects T descendants visually. At an element with no visual children, it adds all
        /// logical descendants of type T, recurses visually into those that are Visuals, and
        /// finally appends the element itself.
        /// </summary>
        public static List<T> GetVisualChildrenInclusiveInternalLogicalTree<T>(DependencyObject element) where T :
            DependencyObject
        {
            List<T> result = new List<T>();

            int childCount = VisualTreeHelper.GetChildrenCount(element);
            if(childCount > 0)
            {
                for(int i = 0; i < childCount; i++)
                {

                    var dep = VisualTreeHelper.GetChild(element, i);
                    var child = dep as T;


                    if(child != null)
                    {
                        result.Add(child);
                    }
                    result.AddRange(GetVisualChildrenInclusiveInternalLogicalTree<T>(dep));
                }
            }
            else
            {

                foreach(T childProp in GetLogicalChildCollection<T>(element))
                {
                    if(childProp != null)
                    {
                        T innerChildProp = childProp as T;
                        result.Add(innerChildProp);
                    }

                    Visual element1 = childProp as Visual;
                    if(element1 != null)
                    {
                        result.AddRange(GetVisualChildrenInclusiveInternalLogicalTree<T>((DependencyObject)element1));
                    }
                }
                result.Add(element as T);
            }



            return result;
        }

        /// <summary>
        /// Returns every logical descendant of type T, depth-first in LogicalTreeHelper order,
        /// without the parent itself.
        /// </summary>
        public static List<T> GetLogicalChildCollection<T>(object parent) where T :
            DependencyObject
        {
            List<T> logicalCollection = new List<T>();
            GetLogicalChildCollection(parent as DependencyObject, logicalCollection);
            return logicalCollection;
        }

        /// <summary>
        /// Depth-first: a non-matching child's whole subtree is searched before the next sibling.
        /// The result is therefore the first match in pre-order, not necessarily the shallowest, or
        /// default(T) when nothing matches.
        /// </summary>
        public static T GetVisualChild<T>(this Visual parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for(int i = 0; i < numVisuals; i++)
            {
                // GetChild returns DependencyObject; a Visual3D child is not a Visual and is
                // skipped.
                var v = VisualTreeHelper.GetChild(parent, i) as Visual;
                child = v as T;
                if(child == null && v != null)
                {
                    child = GetVisualChild<T>(v);
                }
                if(child != null)
                {
                    break;
                }
            }
            return child;
        }

        private static void GetLogicalChildCollection<T>(DependencyObject parent, List<T> logicalCollection) where T :
            DependencyObject
        {
            foreach(object child in LogicalTreeHelper.GetChildren(parent))
            {
                // Logical children that are not DependencyObjects, such as plain strings, are
                // skipped.
                DependencyObject depChild = child as DependencyObject;
                if(depChild != null)
                {
                    T innerChild = depChild as T;
                    if(innerChild != null)
                    {
                        logicalCollection.Add(innerChild);
                    }
                    GetLogicalChildCollection(depChild, logicalCollection);
                }
            }
        }

        /// <summary>
        /// Parent lookup for non-visual objects: a ContentElement's content parent first, then a
        /// FrameworkContentElement's logical Parent. Any other object gives null, which ends the
        /// GetPopupRoot climb.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject obj)
        {
            if(obj is ContentElement)
            {
                var parent = ContentOperations.GetParent((ContentElement)obj);
                if(parent != null)
                {
                    return parent;
                }

                var fce = obj as FrameworkContentElement;
                return fce?.Parent;
            }
            return null;
        }
    }
}
