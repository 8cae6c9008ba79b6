/*
 * Searches the WPF visual tree, and optionally the logical tree, for elements by type or by
 * DataContext. Child searches go depth-first and return the first match in child order. Parent
 * searches climb VisualTreeHelper.GetParent until they find a match, a null parent or a stop
 * condition. FindChildrenOfType gathers matches into a caller-supplied list and does not descend
 * below a match. FindParentOrSiblingOfType looks among the parent's direct children before
 * climbing, and FindControlInContentControl finds elements by name through templates.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WelroLio.Core.Config;
namespace WelroLio.UI.Core {
    [InjectedSingleton]
    public class ControlHelper : IControlHelper {
        public T FindFirstChildOfType<T>(DependencyObject currentObject, bool checkLogicalTree = true)
            where T : DependencyObject {
            // A non-Visual object, such as a content element, returns null here, so it is searched
            // in neither tree.
            if (!(currentObject is Visual))
            {
                return null;
            }
            var childCount = VisualTreeHelper.GetChildrenCount(currentObject);
            // A child's whole subtree is searched before its next sibling, so the first match in
            // depth-first order wins.
            for (var i = 0; i < childCount; i++)
            {
                var visual = VisualTreeHelper.GetChild(currentObject, i);
                if (visual is T)
                {
                    return (T) visual;
                }
                // The nested call uses the default checkLogicalTree of true, so each subtree also
                // has its logical children searched.
                var descendent = FindFirstChildOfType<T>(visual) as DependencyObject;
                if (descendent != null)
                {
                    return (T) descendent;
                }
            }
            if (!checkLogicalTree) {
                return null;
            }
            // Logical children can be plain objects such as strings, so each is first tested
            // against T and skipped if it is not a DependencyObject.
            foreach (var rawChild in LogicalTreeHelper.GetChildren(currentObject)) {
                if (rawChild is T) {
                    return (T) rawChild;
                }
                var child = rawChild as DependencyObject;
                if (child == null) {
                    continue;
                }
                var logicalChild = this.FindFirstChildOfType<T>(child);
                if (logicalChild != null) {
                    return logicalChild;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns an empty list when nothing matches, never null.
        /// </summary>
        public List<T> FindChildrenOfType<T>(DependencyObject startObject, bool recurseDownVisualTree = true)
            where T : DependencyObject
        {
            var output = new List<T>();
            FindChildrenOfType(startObject, output, recurseDownVisualTree);
            return output;
        }
        /// <summary>
        /// Results are appended to the caller's list, so repeated calls accumulate. A matching
        /// child ends descent on its branch, so a T nested inside another T is not collected.
        /// </summary>
        public void FindChildrenOfType<T>(DependencyObject startObject, List<T> resultList, bool recurseDownVisualTree = true) where T:DependencyObject {
            var childCount = VisualTreeHelper.GetChildrenCount(startObject);
            for (var i = 0; i < childCount; i++) {
                var visual= VisualTreeHelper.GetChild(startObject, i);
                if (visual is T) {
                    resultList.Add((T)visual);
                    continue;
                }
                // With recursion off, only direct visual children are examined.
                if (!recurseDownVisualTree) {
                    continue;
                }
                FindChildrenOfType(visual, resultList, true);
            }
        }
        public T FindParentOrSiblingOfType<T>(DependencyObject currentItem)
            where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(currentItem);
            // The parent's direct children include currentItem itself, so the parent's first T
            // child in order is returned, whether that is currentItem or a sibling, in preference
            // to any ancestor.
            var possibleChildren = FindChildrenOfType<T>(parent, false);
            if (possibleChildren.Count > 0)
            {
                var siblingChild =  possibleChildren[0];
                return siblingChild;
            }
            // This climb starts at currentItem itself, not at its parent.
            var possibleParent = FindParentOfType<T>(currentItem);
            return possibleParent;
        }
        public T FindParentOfType<T>(DependencyObject currentItem) where T:DependencyObject
        {
            var visual = currentItem as UIElement;
            // The climb stops at the first T or at a UIElement that is not visible. A hidden
            // element that is not a T makes the as cast below return null, even if it is the
            // starting item.
            while (!(currentItem is T) && (visual == null || visual.IsVisible)) {
                if (currentItem == null) {
                    return null;;
                }
                currentItem = VisualTreeHelper.GetParent(currentItem);
                visual = currentItem as UIElement;
            }
            return currentItem as T;
        }
        /// <summary>
        /// Counts currentItem itself if it is a T, plus every T ancestor up to the root; a null
        /// item gives 0.
        /// </summary>
        public int FindCountParentsOfType<T>(DependencyObject currentItem) where T : DependencyObject {
            var currentCount = 0;
            FindCountParentsOfType<T>(currentItem, ref currentCount);
            return currentCount;
        }
        /// <summary>
        /// Recursion depth equals the item's depth in the tree, and the running count is carried
        /// across calls by ref.
        /// </summary>
        private static void FindCountParentsOfType<T>(DependencyObject currentItem, ref int currentCount) where T : DependencyObject {
            if (currentItem == null) {
                return;
            }
            if (currentItem is T) {
                currentCount += 1;
            }
            currentItem = VisualTreeHelper.GetParent(currentItem);
            // Recursively check through parents
            FindCountParentsOfType<T>(currentItem, ref currentCount);
        }
        public T FindParentOfTypeUntilStopTypeFound<T, StopSearchType>(DependencyObject currentItem) where T : DependencyObject
        {
            // T is tested before the stop type, so an element that is both is returned as a match.
            // Reaching a StopSearchType or the root returns null.
            while (!(currentItem is T))
            {
                if (currentItem == null || currentItem is StopSearchType)
                {
                    return null;
                }
                currentItem = VisualTreeHelper.GetParent(currentItem);
            }
            return currentItem as T;
        }
        public T FindParentWithDataContext<T>(DependencyObject currentObject, object dataContext) where T : DependencyObject
        {
            while (currentObject != null)
            {
                var cast = currentObject as FrameworkElement;
                // DataContext is compared by reference, so an equal but distinct object does not
                // match. An element with the right context but the wrong type is passed over and
                // the climb continues.
                if (cast != null && cast.DataContext == dataContext)
                {
                    var match = cast as T;
                    if (match != null)
                    {
                        return match;
                    }
                }
                currentObject = VisualTreeHelper.GetParent(currentObject);
            }
            return null;
        }
        public T FindChildWithDataContext<T>(DependencyObject currentObject, object dataContext) where T : DependencyObject
        {
            var count = VisualTreeHelper.GetChildrenCount(currentObject);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(currentObject, i);
                // DataContext is compared by reference here as well, and the search goes
                // depth-first, one whole subtree before the next sibling.
                if (child is T && ((FrameworkElement)child).DataContext == dataContext)
                {
                    return (T)child;
                }
                var childMatchCandidate = FindChildWithDataContext<T>(child, dataContext) as DependencyObject;
                if (childMatchCandidate != null)
                {
                    return (T)childMatchCandidate;
                }
            }
            return null;
        }
        public T FindControlInContentControl<T>(ContentControl contentControl, string contentPresenterName,
            string controlName)
            where T : DependencyObject
        {
            var contentPresenter = contentControl.Template.FindName(contentPresenterName, contentControl) as ContentPresenter;
            // If no presenter is found under that name, the method returns null.
            if (contentPresenter != null)
            {
                // Without a ContentTemplate the control is looked up in the ContentControl's own
                // template. Otherwise it is looked up in the presenter's content template, with
                // the presenter as the templated parent.
                if (contentPresenter.ContentTemplate == null) {
                    return contentControl.Template.FindName(controlName, contentControl) as T;
                }
                return contentPresenter.ContentTemplate.FindName(controlName, contentPresenter) as T;
            }
            return null;
        }
    }
}
