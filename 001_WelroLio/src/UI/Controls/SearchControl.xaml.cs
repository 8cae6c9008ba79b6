/*
 * Search box control that tracks a four-state mode: waiting for text, ready to start, searching,
 * and holding a finished or repeated term ready to be cleared. Text changes on the templated
 * WaterMarkTextBlock, the Enter and Escape keys, and the search button move between modes. Each
 * processed mode executes one of the bound commands with a null parameter. _lastSearchTerm holds
 * the term of the running or last search, and it decides whether edited text means a new search or
 * a reset. Host code reports progress through CompleteSearch, StoreLastSearchQuery, Reset and
 * ResetWithoutClearingText.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// User control for typing search text in to in order to filter the UI.
    /// </summary>
    public partial class SearchControl
    {
        #region Fields

        private WaterMarkTextBlock _searchTextBox;  // search text box
        private string _lastSearchTerm;             // last search UI was filtered for

        #endregion Fields

        #region Dependency Properties

        /// <summary>
        /// Starts in WaitForSearchTerm, the one mode in which a button click throws.
        /// </summary>
        public static readonly DependencyProperty CurrentControlModeProperty = DependencyProperty.Register("CurrentControlMode",
            typeof(ControlMode), typeof(SearchControl), new PropertyMetadata(ControlMode.WaitForSearchTerm));

        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register("SearchText",
            typeof(string), typeof(SearchControl));

        public static readonly DependencyProperty StartSearchCommandProperty = DependencyProperty.Register("StartSearchCommand",
            typeof(ICommand), typeof(SearchControl));

        public static readonly DependencyProperty CancelSearchCommandProperty = DependencyProperty.Register("CancelSearchCommand",
            typeof(ICommand), typeof(SearchControl));

        public static readonly DependencyProperty ResetSearchCommandProperty = DependencyProperty.Register("ResetSearchCommand",
            typeof(ICommand), typeof(SearchControl));

        #endregion Dependency Properties

        #region Constructor

        public SearchControl()
        {
            InitializeComponent();

            // get search text box from template when visual is loaded
            Loaded += OnLoaded;
        }
        
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The text box is a named part of the control template, so it can only be found once
            // the template is applied. If it is missing, text changes are never observed, and
            // every method that reads _searchTextBox needs it to be non-null.
            _searchTextBox = (WaterMarkTextBlock)Template.FindName("_searchTextBox", this);

            if (_searchTextBox == null)
                return;

            // listen for changes to search text
            var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(WaterMarkTextBlock.TextProperty, typeof(WaterMarkTextBlock));
            // WaterMarkTextBlock exposes no text-changed event, so a value-changed callback is
            // added on its Text dependency property instead.
            dpd.AddValueChanged(_searchTextBox, OnSearchTextChanged);
        }

        #endregion Constructor

        #region Event Handlers

        private void OnSearchTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // trigger button if ENTER is pressed
            if (e.Key == Key.Return)
            {
                e.Handled = true;

                // Enter during a running search first cancels it, which switches the mode to
                // StartSearch, so the current text is then searched again. Example: mode
                // CancelSearch, text "red" → CancelSearchCommand, then StartSearchCommand with
                // "red" recorded.
                if (CurrentControlMode == ControlMode.CancelSearch)
                {
                    // cancel search before processing control mode
                    CancelSearch();
                }

                // In WaitForSearchTerm this does nothing, so Enter on an empty box is simply
                // swallowed.
                ProcessCurrentControlMode();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape always ends with a cleared box and ResetSearchCommand. A running search
                // is cancelled first, so both commands run, in that order.
                e.Handled = true;

                // cancel search as necessary

                if (CurrentControlMode == ControlMode.CancelSearch)
                {
                    CancelSearch();
                }

                // reset search (clear search text)

                CurrentControlMode = ControlMode.ResetSearch;
                ProcessCurrentControlMode();
            }
        }
        
        private void OnSearchTextChanged(object sender, EventArgs e)
        {
            string newSearchTerm = _searchTextBox.Text;

            // Empty text changes the mode only when it was StartSearch: back to waiting if nothing
            // has been searched, or to ResetSearch if a term is still recorded.
            if (string.IsNullOrEmpty(newSearchTerm))
            {
                if (CurrentControlMode == ControlMode.StartSearch)
                {
                    CurrentControlMode = _lastSearchTerm == null ? ControlMode.WaitForSearchTerm : ControlMode.ResetSearch;
                }
            }
            else
            {
                // Non-empty text equal to the recorded term offers a reset. Any other text offers
                // a new search, including edits made while a search is running.
                if (newSearchTerm == _lastSearchTerm)
                {
                    CurrentControlMode = ControlMode.ResetSearch;
                }
                else
                {
                    CurrentControlMode = ControlMode.StartSearch;
                }
            }
        }

        private void OnSearchButtonClicked(object sender, RoutedEventArgs e)
        {
            // There is nothing to process while waiting for text, so a click in this mode is
            // treated as an error.
            if (CurrentControlMode == ControlMode.WaitForSearchTerm)
            {
                throw new ApplicationException("Unhandled currentControlMode");
            }

            ProcessCurrentControlMode();
        }

        #endregion Event Handlers

        #region Properties

        public ControlMode CurrentControlMode
        {
            get { return (ControlMode)GetValue(CurrentControlModeProperty); }
            set { SetValue(CurrentControlModeProperty, value); }
        }

        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        public ICommand StartSearchCommand
        {
            get { return (ICommand)GetValue(StartSearchCommandProperty); }
            set { SetValue(StartSearchCommandProperty, value); }
        }

        public ICommand CancelSearchCommand
        {
            get { return (ICommand)GetValue(CancelSearchCommandProperty); }
            set { SetValue(CancelSearchCommandProperty, value); }
        }

        public ICommand ResetSearchCommand
        {
            get { return (ICommand)GetValue(ResetSearchCommandProperty); }
            set { SetValue(ResetSearchCommandProperty, value); }
        }

        #endregion Properties

        #region Processing

        private void ProcessCurrentControlMode()
        {
            // WaitForSearchTerm falls to the default branch and does nothing.
            switch (CurrentControlMode)
            {
                case ControlMode.StartSearch:
                    StartSearch();
                    break;

                case ControlMode.CancelSearch:
                    CancelSearch();
                    break;

                case ControlMode.ResetSearch:
                    ResetSearch(true);
                    break;

                default:
                    return;
            }
        }

        private void StartSearch()
        {
            // The mode switches before the command runs, so a CompleteSearch call made while the
            // command executes moves it on to ResetSearch.
            CurrentControlMode = ControlMode.CancelSearch;

            // Requires OnLoaded to have found the text box. The recorded term is what later text
            // changes are compared against.
            _lastSearchTerm = _searchTextBox.Text;

            StartSearchCommand.Execute(null);
        }

        private void CancelSearch()
        {
            // Cancelling returns to StartSearch with no recorded term, so pressing the button
            // again reruns the current text.
            CurrentControlMode = ControlMode.StartSearch;

            _lastSearchTerm = null;

            CancelSearchCommand.Execute(null);
        }

        private void ResetSearch(bool fireCommand)
        {
            // The mode is set and the term cleared before the text is cleared. The text-change
            // callback raised by clearing therefore sees WaitForSearchTerm and leaves it
            // unchanged.
            CurrentControlMode = ControlMode.WaitForSearchTerm;

            _lastSearchTerm = null;
            _searchTextBox.Text = _lastSearchTerm;

            // Only the public Reset passes false, which resets the control without executing
            // ResetSearchCommand.
            if (fireCommand)
            {
                ResetSearchCommand.Execute(null);
            }
        }

        #endregion Processing

        #region Support

        public void CompleteSearch()
        {
            // Only a running search is completed; in any other mode this does nothing.
            if (CurrentControlMode == ControlMode.CancelSearch)
            {
                CurrentControlMode = ControlMode.ResetSearch;
            }
        }

        public void StoreLastSearchQuery()
        {
            Dispatcher.SafeDispatch(() =>
            {
                // Records the current text as the searched term and reruns the text-change rules,
                // which switch the mode to ResetSearch for non-empty text.
                _lastSearchTerm = _searchTextBox.Text;
                OnSearchTextChanged(null, EventArgs.Empty);
            });
        }

        public void Reset()
        {
            ResetSearch(false);
        }

        public void ResetWithoutClearingText()
        {
            // Forgets the recorded term but leaves the text and the mode as they are; the next
            // text change decides the mode afresh.
            _lastSearchTerm = null;
        }

        public void SetFocus()
        {
            // Requires OnLoaded to have found the template part.
            _searchTextBox.SetFocus();
        }

        #endregion Support

        #region ControlMode Enumeration

        /// <summary>
        /// Each mode except WaitForSearchTerm names the action that the next Enter or button click
        /// carries out.
        /// </summary>
        public enum ControlMode
        {
            WaitForSearchTerm,
            StartSearch,
            CancelSearch,
            ResetSearch
        }

        #endregion ControlMode Enumeration
    }
}
