/*
 * Holds the delta E tolerances shown in the UI, the tolerance selected for calculations and the
 * one selected for editing. The constructor builds four system tolerances, one per calculation
 * method. The observable list is created on first access and then takes custom tolerances added
 * through the dispatcher. Each change to the list re-subscribes to every item in it. Assigning the
 * selected tolerance tells the global color notifier and raises PropertyChanged. Update and
 * removal work only when the selected edit tolerance is a custom one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Utility;
using WelroLio.Core.Config;
using WelroLio.PortalWS;
using WelroLio.UI.Core;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class DeltaEToleranceTracker : IDeltaEToleranceTracker, IDefaultDeltaEToleranceProvider, ISelectedDeltaEToleranceProvider, System.ComponentModel.INotifyPropertyChanged
    {
        private List<DeltaETolerance> _defaultSystemTolerances;
        private readonly IGlobalColorNotifier _globalColorNotifier;
        private readonly WelroLio.UI.Core.IDispatcherWrapper _dispatcherWrapper; 

        //this field is used for enable/disable the list to get the propertychanged notification if the object got changed
        private readonly List<DeltaETolerance> _trackedCustomTolerances;

        // Backing fields for all (system and custom) ObservableCollections and ReadOnlyObservableCollections
        private ObservableCollection<DeltaETolerance> _tolerances;

        private ReadOnlyObservableCollection<DeltaETolerance> _tolerancesWrapper;

        public DeltaEToleranceTracker(IGlobalColorNotifier globalColorNotifier, IDeltaEDefaultsProvider deltaEDefaultsProvider, WelroLio.UI.Core.IDispatcherWrapper dispatcherWrapper)
        {            
            _globalColorNotifier = globalColorNotifier;
            _dispatcherWrapper = dispatcherWrapper;
            // This must run before DefaultTolerance or SelectedTolerance is read, because both
            // fall back to the field it sets.
            InitDefaultTolerances(deltaEDefaultsProvider);
            _trackedCustomTolerances = new List<DeltaETolerance>();
        }

        private void InitDefaultTolerances(IDeltaEDefaultsProvider deltaEDefaultsProvider)
        {
            _defaultSystemTolerances = new List<DeltaETolerance>
                                  {
                                          new DeltaETolerance(DeltaECalculations.LabCH, deltaEDefaultsProvider.DefaultDeltaEDisplayGamutThreshold) { ObjectId  = "5FEACEDA-3D17-4663-9185-7968FC999B58" },
                                          new DeltaETolerance(DeltaECalculations.CMC, deltaEDefaultsProvider.DefaultDeltaEDisplayGamutThreshold) { ObjectId = "FD1FC164-CE2A-47bb-AE27-A1452A76A675" },
                                          new DeltaETolerance(DeltaECalculations.CIE94, deltaEDefaultsProvider.DefaultDeltaEDisplayGamutThreshold) { ObjectId = "C0B88807-F67F-4667-9201-48423ED40258" },
                                          new DeltaETolerance(DeltaECalculations.CIE2000, deltaEDefaultsProvider.DefaultDeltaEDisplayGamutThreshold) { ObjectId = "47A1EB2E-F5E8-4817-A1A7-50608FF0DC5F" }
                                  };
            // The bridge gamut threshold has its own app-level default.
            _defaultSystemTolerances.ForEach(tolerance => tolerance.BridgeGamutThreshold = deltaEDefaultsProvider.DefaultDeltaEBridgeGamutThreshold);
            
            // First throws if the provider's default calculation matches none of the four system
            // tolerances, and then the constructor fails.
            _defaultDeltaETolerance = _defaultSystemTolerances.First(x => x.DeltaECalculation == deltaEDefaultsProvider.DefaultDeltaECalculation);
        }

        public ReadOnlyObservableCollection<DeltaETolerance> Tolerances
        {
            get
            {
                // Reading this property is what creates the collection on first use, seeded with
                // the system tolerances.
                InitTolerances();
                return _tolerancesWrapper;
            }
        }

        #region IDefaultDeltaEToleranceProvider

        private DeltaETolerance _defaultDeltaETolerance;

        public DeltaETolerance DefaultTolerance
        {
            get { return _defaultDeltaETolerance; }
        }

        public DeltaETolerance GetDefaultTolerance(DeltaECalculations deltaECalculation)
        {
            // Searches only the system list, so it never returns a custom tolerance. First throws
            // for a calculation that no system tolerance uses, such as NotSet.
            return _defaultSystemTolerances.First(deltaETolerance => deltaETolerance.IsSystemTolerance && deltaETolerance.DeltaECalculation == deltaECalculation);
        }

        #endregion

        private void InitTolerances()
        {
            // Runs once. The read-only wrapper shares the backing collection, so later adds and
            // removes on _tolerances show through Tolerances.
            if (_tolerances == null)
            {
                _tolerances = new ObservableCollection<DeltaETolerance>();
                _tolerancesWrapper = new ReadOnlyObservableCollection<DeltaETolerance>(_tolerances);
                
                _tolerances.AddRange(_defaultSystemTolerances);
                
                // The handler is attached after the system tolerances are added, so their
                // PropertyChanged events stay unhooked until the collection first changes.
                _tolerances.CollectionChanged += OnTolerancesChanged;
            }
        }
        
        private void OnTolerancesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Unhooking every tracked item before re-hooking the current ones keeps exactly one
            // handler per item and drops items that have left the list.
            foreach (DeltaETolerance removeDeltaETolerance in _trackedCustomTolerances)
            {
                removeDeltaETolerance.PropertyChanged -= OnToleranceChanged;
            }

            _trackedCustomTolerances.Clear();

            // add event handling of the property changed of items of the collection!
            foreach (DeltaETolerance deltaETolerance in _tolerances)
            {
                deltaETolerance.PropertyChanged += OnToleranceChanged;
                _trackedCustomTolerances.Add(deltaETolerance);
            }
        }

        private void OnToleranceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a Name change rebuilds the subscriptions. Other property changes are ignored,
            // and no event is raised here.
            if (e.PropertyName == "Name")
            {
                OnTolerancesChanged(null, null);
            }
        }

        #region IToleranceBindingSource

        private DeltaETolerance _selectedTolerance;

        public DeltaETolerance SelectedTolerance
        {
            // Until something is assigned, the getter falls back to the default tolerance and
            // stores it.
            get { return _selectedTolerance ?? (_selectedTolerance = _defaultDeltaETolerance); }
            set
            {
                _selectedTolerance = value;
                // The color notifier runs on every assignment, even when the same value is set
                // again.
                _globalColorNotifier.NotifyColorChanged();
                NotifyChanged("SelectedTolerance");
            }
        }

        #endregion

        #region IToleranceEditBindingSource

        private DeltaETolerance _selectedEditTolerance;

        public DeltaETolerance SelectedEditTolerance
        {
            get
            {
                // Reading this getter can set the field to SelectedTolerance, and that is what
                // turns AllowToleranceEdit on.
                return _selectedEditTolerance ?? (_selectedEditTolerance = SelectedTolerance);
            }
            set
            {
                _selectedEditTolerance = value;

                NotifyChanged("SelectedEditTolerance");
                NotifyChanged("AllowToleranceEdit");
                NotifyChanged("AllowToleranceRemoval");

                // selected edit tolerance is bound to remove color button, hence we need to invalidate state
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        public bool AllowToleranceEdit
        {
            // Checks the backing field, not the getter, so this stays false until the edit
            // tolerance is assigned or SelectedEditTolerance has been read once.
            get { return _selectedEditTolerance != null; }
        }

        public bool AllowToleranceRemoval
        {
            // The && keeps the null field from being dereferenced. A system tolerance can be
            // edited but not removed.
            get { return AllowToleranceEdit && !_selectedEditTolerance.IsSystemTolerance; }
        }

        public void UpdateTolerance(DeltaETolerance oldTolerance, DeltaETolerance newTolerance)
        {
            // The guard checks the selected edit tolerance, not oldTolerance, so nothing happens
            // while a system tolerance, or nothing, is selected for editing.
            if (AllowToleranceRemoval)
            {
                if (Tolerances.Contains(oldTolerance))
                {
                    // Both indexes are taken before removal. If the old tolerance and the active
                    // selection are both at index 5, the new tolerance goes back in at 5 and also
                    // becomes SelectedTolerance.
                    int indexSelectedTolerance = Tolerances.IndexOf(SelectedTolerance);
                    int removeOldTolerance = Tolerances.IndexOf(oldTolerance);
                    _tolerances.Remove(oldTolerance);
                    _tolerances.Insert(removeOldTolerance, newTolerance);     

                    if (indexSelectedTolerance == removeOldTolerance)
                    {
                        // We need this reference, because editing the selected tolerance requires to keep the trend pointing to this reference and not the one we have put into the _tolerances collection.
                        SelectedTolerance = newTolerance;
                    }

                    // The edit selection always moves to the new tolerance, which raises the
                    // Allow* notifications again.
                    SelectedEditTolerance = newTolerance;
                }
            }
        }

        public void AddTolerance(DeltaETolerance tolerance)
        {
            //ensure to call this in the UI dispatcher thread context! coming from a web threadpool thread -> resulting in  SetPropertyValue in TransformGroup is called from a thread other than the one it was created on.
            _dispatcherWrapper.SafeDispatch(() =>
                            {
                                InitTolerances();
                                _tolerances.Add(tolerance);
                            });
        }

        public void AddTolerances(IEnumerable<DeltaETolerance> items)
        {
            _dispatcherWrapper.SafeDispatch(() =>
            {
                InitTolerances();
                // All items are added in one dispatched call, after InitTolerances makes sure the
                // collection and its handler exist.
                _tolerances.AddRange(items);
            });
        }

        public void RemoveSelectedEditTolerance()
        {
            if (AllowToleranceRemoval)
            {
                var selectedEditTolerance = SelectedEditTolerance;
                int currentIndex = Tolerances.IndexOf(selectedEditTolerance);
                _tolerances.Remove(selectedEditTolerance);
                // The item before the removed one becomes the edit selection, clamped at 0.
                // Removing index 5 selects index 4.
                var newIndex = Math.Max(currentIndex - 1, 0);
                var newSelectedItem = Tolerances[newIndex];
                SelectedEditTolerance = newSelectedItem;

                // If the removed tolerance was also the active one, the active selection follows
                // the edit selection.
                if (SelectedTolerance == selectedEditTolerance)
                {
                    SelectedTolerance = SelectedEditTolerance;
                }
            }
        }

        #endregion

        #region IDeltaECalculationsBindingSource

        /// <summary>
        /// Stores all available delta e calculation methods
        /// </summary>
        private IList<DeltaECalculations> _deltaECalculationsList;

        public IList<DeltaECalculations> DeltaECalculationsList
        {
            get
            {
                // The list is built once and cached. NotSet is removed so that only real
                // calculation methods are offered.
                if (_deltaECalculationsList == null)
                {
                    _deltaECalculationsList = Enum<DeltaECalculations>.GetValues();
                    _deltaECalculationsList.Remove(DeltaECalculations.NotSet);
                }
                return _deltaECalculationsList;
            }
        }

        #endregion

        #region Event Handling

        // Create the OnPropertyChanged method to raise the event 
        private void NotifyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
