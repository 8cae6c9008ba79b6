/*
 * Declares helpers that walk WPF element trees from a starting DependencyObject. They search
 * downward for children and upward for parents by type, by data context, or inside a
 * ContentControl's presenter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WelroLio.UI.Core
{
    public interface IControlHelper
    {
        /// <summary>
        /// The checkLogicalTree flag defaults to true.
        /// </summary>
        T FindFirstChildOfType<T>(DependencyObject currentObject, bool checkLogicalTree = true) where T : DependencyObject;
        List<T> FindChildrenOfType<T>(DependencyObject startObject, bool recurseDownVisualTree = true) where T : DependencyObject;
        /// <summary>
        /// This overload takes a caller-supplied result list instead of returning a new one; both
        /// overloads default recurseDownVisualTree to true.
        /// </summary>
        void FindChildrenOfType<T>(DependencyObject startObject, List<T> resultList, bool recurseDownVisualTree = true) where T : DependencyObject;
        T FindParentOrSiblingOfType<T>(DependencyObject currentItem) where T : DependencyObject;
        T FindParentOfType<T>(DependencyObject currentItem) where T : DependencyObject;
        /// <summary>
        /// Returns a count of ancestors of type T rather than an element.
        /// </summary>
        int FindCountParentsOfType<T>(DependencyObject currentItem) where T : DependencyObject;
        /// <summary>
        /// StopSearchType is a second type parameter that names where the upward search for T
        /// stops.
        /// </summary>
        T FindParentOfTypeUntilStopTypeFound<T, StopSearchType>(DependencyObject currentItem) where T : DependencyObject;
        /// <summary>
        /// The dataContext argument selects the element, and the parent and child variants differ
        /// only in search direction.
        /// </summary>
        T FindParentWithDataContext<T>(DependencyObject currentObject, object dataContext) where T : DependencyObject;
        T FindChildWithDataContext<T>(DependencyObject currentObject, object dataContext) where T : DependencyObject;
        
        /// <summary>
        /// Locates a dependency object inside a <see cref="ContentControl"/> 
        /// either on the <paramref name="contentControl"/> itself or inside 
        /// its ContentPresenter.
        /// </summary>
        T FindControlInContentControl<T>(ContentControl contentControl, string contentPresenterName, string controlName) where T : DependencyObject;
    }
}
