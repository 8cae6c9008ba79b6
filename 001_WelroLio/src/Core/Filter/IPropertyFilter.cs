/*
 * One filter over named properties of a data item type, using an active criterion picked from the
 * available ones. It feeds a search control, and offers a clear command and a reset.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.UI.Controls;

namespace WelroLio.Core.Filter
{
    public interface IPropertyFilter : ISearchControlDataSource, INotifyPropertyChanged
    {
        string DisplayName { get; }
        Type DataItemType { get; }
        string[] PropertyNames { get; }
        Type PropertyType { get; }
        bool IsPropertyString { get; }
        bool IsPropertyDateTime { get; }
        FilterCriterion ActiveCriterion { get; set; }
        FilterCriterion[] AvailableCriteria { get; }

        /// <summary>
        /// Returns a bool?, so a match test can answer null as well as true or false.
        /// </summary>
        bool? MatchesFilter(object dataItem);
        bool HasMatchedCurrentValue { get; }

        ICommand ClearCommand { get; }
        void Reset();
    }
}
