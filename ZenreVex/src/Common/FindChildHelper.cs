#region

using System.Windows;
using System.Windows.Media;

#endregion

namespace ZenreVex.Common
{
    /// <summary>
    /// Depth-first searches of the visual tree below a parent.
    /// </summary>
    public class FindChildHelper
    {
        /// <summary>
        /// Returns the first descendant of type T, matched by name when one is given. The parent
        /// itself is never tested.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Confirm parent and childName are valid.
            if (parent == null)
            {
                return null;
            }

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child

                if (child is T castedChild == false)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null)
                    {
                        break;
                    }
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // If the child's name is set for search
                    if (child is FrameworkElement frameworkElement && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;

                        break;
                    }
                    else
                    {
                        // A T with the wrong name is not a match, but its own children are
                        // still searched.
                        foundChild = FindChild<T>(child, childName);
                        if (foundChild != null)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;

                    break;
                }
            }

            return foundChild;
        }

        /// <summary>
        /// Unlike the generic version, this tests the parent itself and matches on name only,
        /// whatever the type.
        /// </summary>
        public static DependencyObject FindChild(DependencyObject parent, string name)
        {
            DependencyObject foundChild = null;

            // Confirm parent and childName are valid
            if (parent == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // If the this is the child element we're seeking
            if (parent is FrameworkElement fe)
                if (fe.Name == name)
                {
                    return parent;
                }

            // Applying the template first builds template parts that might not exist yet, so they
            // can be searched.
            if (parent is FrameworkElement)
            {
                ((FrameworkElement) parent).ApplyTemplate();
            }

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                foundChild = FindChild(child, name);
                if (foundChild != null)
                {
                    break;
                }
            }

            return foundChild;
        }
    }
}
