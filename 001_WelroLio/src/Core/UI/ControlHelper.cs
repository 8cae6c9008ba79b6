/*
 * Provides visual-tree search helpers for one element type T, walking WPF's VisualTreeHelper down
 * through children or up through parents. The downward search collects matches depth-first, and
 * FindFirstChildOfType and FindParentOrSiblingOfType build on that list. The upward searches stop
 * at the first match, at the root, or at a stop condition that each method defines.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace WelroLio.Core.UI
{
    public class ControlHelper<T> where T : DependencyObject
    {
        public T FindFirstChildOfType(DependencyObject startObject)
        {
            // The whole subtree is searched and collected before the first match is taken.
            List<T> list = FindChildrenOfType(startObject);
            if (list.Count == 0)
            {
                return default(T);
            }
            return list[0];
        }

        public List<T> FindChildrenOfType(DependencyObject startObject)
        {
            List<T> list = new List<T>();
            FindChildrenOfType(startObject, list);
            return list;
        }

        public void FindChildrenOfType(DependencyObject startObject, List<T> resultList)
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(startObject);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject childObject = VisualTreeHelper.GetChild(startObject, i);
                // A match is added but not descended into, so a T nested inside another T is not
                // collected. Results come in depth-first order by child index.
                if (childObject is T)
                {
                    resultList.Add((T)childObject);
                }
                else
                {
                    FindChildrenOfType(childObject, resultList);
                }
            }
        }

        /// <summary>
        /// Find the first object of the desired type. The search is based on trying to find the current object.
        /// If the current object is not the desired type, we'll try up, then down. Up is typical but if the 
        /// list isn't expanded, we need to try down.
        /// </summary>
        public T FindParentOrSiblingOfType(DependencyObject currentItem)
        {
            T result = FindFirstItemOfTypeUpTree(currentItem);
            if (result == null)
            {
                // Searching the parent's descendants also covers the siblings of currentItem and
                // their subtrees; the first T found there is returned.
                var parentItem = VisualTreeHelper.GetParent(currentItem);
                var childItems = FindChildrenOfType(parentItem);
                if (childItems.Count > 0)
                {
                    result = childItems[0];
                }
            }
            return result;
        }

        public T FindFirstItemOfTypeUpTree(DependencyObject currentItem)
        {
            UIElement currentElement = currentItem as UIElement;
            // The walk starts with currentItem itself and stops at the first invisible UIElement;
            // that element is not T, so the result is then null. Objects that are not UIElements
            // do not stop the walk.
            while (!(currentItem is T) && (currentElement == null || currentElement.IsVisible))
            {
                // The walk passed the root without a match.
                if (currentItem == null)
                {
                    return default(T);
                }

                currentItem = VisualTreeHelper.GetParent(currentItem);
                currentElement = currentItem as UIElement;
            }
            return currentItem as T;
        }

        public int FindCountParentsOfType(DependencyObject currentItem)
        {
            int currentCount = 0;
            FindCountParentsOfType(currentItem, ref currentCount);
            return currentCount;
        }

        /// <summary>
        /// Counts currentItem itself when it is T, plus each T ancestor up to the root. For a
        /// Button inside a Grid inside a Grid, with T as Grid, the count is 2.
        /// </summary>
        private static void FindCountParentsOfType(DependencyObject currentItem, ref int currentCount)
        {
            // We've reached the root of the tree
            if (currentItem == null)
            {
                return;
            }

            // We found a match, update the count
            if (currentItem is T)
            {
                currentCount++;
            }

            currentItem = VisualTreeHelper.GetParent(currentItem);
            FindCountParentsOfType(currentItem, ref currentCount);
        }

        /// <summary>
        /// Attempt to find a parent that is the designated type. If we encounter a stop searching type, then we'll stop looking. 
        /// Example: Find a FrameworkElement before moving up the tree past a TextBlock. 
        /// </summary>
        public T FindParentOfTypeUntilStopTypeFound<StopSearchType>(DependencyObject currentItem)
        {
            // The starting item is checked first, so it is returned if it is T even when it is
            // also StopSearchType. The stop type only ends the walk for items that are not T.
            while (!(currentItem is T))
            {
                if (currentItem == null || currentItem is StopSearchType)
                {
                    return default(T);
                }

                currentItem = VisualTreeHelper.GetParent(currentItem);
            }
            return currentItem as T;
        }

        public T FindParentWithDataContext(DependencyObject currentObject, object dataContext)
        {
            while (currentObject != null)
            {
                FrameworkElement currentElement = currentObject as FrameworkElement;
                if (currentElement != null)
                {
                    // DataContext is typed object, so this compares references. An element with
                    // the matching context that is not T is skipped, and the walk continues
                    // upward.
                    if (currentElement.DataContext == dataContext)
                    {
                        T typedObject = currentObject as T;
                        if (typedObject != null)
                        {
                            return typedObject;
                        }
                    }
                }
                currentObject = VisualTreeHelper.GetParent(currentObject);
            }
            return default(T);
        }

        public T FindControlInContentControl(ContentControl contentControl, string contentPresenterName, string controlName)
        {
            // Looks up the named presenter in the control's template, then the named control
            // inside that presenter's ContentTemplate. A failed lookup, or a result that is not T,
            // gives null.
            ContentPresenter contentPresenter = contentControl.Template.FindName(contentPresenterName, contentControl) as ContentPresenter;
            if (contentPresenter != null) 
            {
                T typedControl = contentPresenter.ContentTemplate.FindName(controlName, contentPresenter) as T;
                return typedControl;
            }
            return default(T);
        }
    }
}
