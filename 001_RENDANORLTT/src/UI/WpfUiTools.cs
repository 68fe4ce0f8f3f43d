#region usings

using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#endregion

namespace RENDANOR.LTT.UI
{
    public static class WpfUiTools
    {
        /// Find element in mouse position
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            // Hit testing can land on an inner part of a control, so the search goes up the tree
            // from there until it finds a T.
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;

            if (element == null) return null;

            if (element is T) { return (T)element; }
            else { return TryFindParent<T>(element); }
        }

        /// Find parent element
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            // Walks up the tree one step per call until it finds a T; it returns null at the root.
            DependencyObject parentObject = GetParentObject(child);

            if (parentObject == null) return null;
            if (parentObject is T parent) { return parent; }
            else { return TryFindParent<T>(parentObject); }
        }

        /// Get parent element
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            // Tries the logical parent before the visual parent, so elements inside templates and
            // content elements (which have no visual parent) can still be walked up.
            if (child == null)
            {
                return null;
            }

            // support for content elements
            if (child is ContentElement contentElement)
            {
                var parent = ContentOperations.GetParent(contentElement);

                if (parent != null)
                {
                    return parent;
                }

                // A content element with no content parent falls back to its logical parent only;
                // VisualTreeHelper is never asked, since it handles visuals only.
                var fce = contentElement as FrameworkContentElement;
                return fce?.Parent;
            }

            // also try searching for parent in framework elements
            //   (such as DockPanel, as well as extensions)
            if (child is FrameworkElement frameworkElement)
            {
                var parent = frameworkElement.Parent;

                if (parent != null)
                {
                    return parent;
                }
            }

            return VisualTreeHelper.GetParent(child);
        }

        /// closet ancestor in visual tree
        public static T FindAncestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            // Starts at the parent, so the element itself is never returned even when it is a T.
            current = VisualTreeHelper.GetParent(current);

            while (current != null)
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            };


            return null;
        }

        /// <summary>
        /// Unlike the overload above, this one starts at current itself and follows only visual
        /// parents, so it tells whether lookupItem is current or one of its ancestors.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject current, T lookupItem) where T : DependencyObject
        {

            while (current != null)
            {
                if ((current is T) && (current == lookupItem))
                {
                    return (T)current;
                }

                current = VisualTreeHelper.GetParent(current);
            };
            return null;
        }

        public static T FindAncestor<T>(DependencyObject current, string parentName) where T : DependencyObject
        {

            while (current != null)
            {
                // With an empty name this finds the nearest T, current included; otherwise the T
                // must also be a FrameworkElement whose Name matches.
                if (!string.IsNullOrEmpty(parentName))
                {
                    var frameworkElement = current as FrameworkElement;
                    if ((current is T) && frameworkElement != null && frameworkElement.Name == parentName)
                    {
                        return (T)current;
                    }
                }
                else if (current is T)
                {
                    return (T)current;
                }


                current = VisualTreeHelper.GetParent(current);
            };
            return null;
        }

        /// <summary>
        /// Depth-first search in child order. A T whose name does not match is also searched
        /// inside; an empty name returns the first T found.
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
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                if (child as T == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                    else
                    {
                        // recursively drill down the tree
                        foundChild = FindChild<T>(child, childName);

                        // If the child is found, break so we do not overwrite the found child. 
                        if (foundChild != null) break;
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
        /// Depth-first: the first T in child order is returned and its subtree is not searched; a
        /// branch with no T is searched in full before moving on.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            // Confirm parent is valid. 
            if (parent == null)
            {
                return null;
            }

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                if (child as T == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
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

        public static IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource;
            // A grid with no source yields a single null rather than an empty sequence, so callers
            // must check each item.
            if (itemsSource == null) { yield return null; yield break; }
            foreach (var item in itemsSource)
            {
                // Only rows that have been created are returned; with virtualization, rows
                // scrolled out of view are skipped.
                if (grid.ItemContainerGenerator.ContainerFromItem(item) is DataGridRow row) yield return row;
            }
        }

        public static DataGridCell GetDataGridCell(DataGridCellInfo cellInfo)
        {
            if (cellInfo.Column is null)
                return null;
            var cellContent = cellInfo.Column.GetCellContent(cellInfo.Item);
            // The content of a cell is its direct child, so its Parent is the cell. Null when the
            // row has not been created.
            return (DataGridCell)cellContent?.Parent;
        }

    }
}
