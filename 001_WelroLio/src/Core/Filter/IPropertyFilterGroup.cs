/*
 * Gathers property filters, exposes apply and reset commands and an ApplyRequested event, and
 * tests a data item against its filters with a nullable result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace WelroLio.Core.Filter
{
    public interface IPropertyFilterGroup : INotifyPropertyChanged
    {
        event Action ApplyRequested;
        List<IPropertyFilter> Filters { get; }
        ICommand ApplyCommand { get; }
        ICommand ResetCommand { get; }

        bool HasFilterApplied { get; }
        bool HasApplicableFilterOfType<T>();
        bool? MatchesFilters(object dataItem);
    }
}
