/*
 * Keeps track of which test station is selected and lets the user step forward or back through the
 * stations. Selection can be set by internal station index or by display index, and each setter
 * updates the other through the TestStations list. Indizes and DisplayIndizes are copied from that
 * list once, in the constructor. NextCommand and PreviousCommand move through Indizes in list
 * order. Every change of CurrentIndex raises property notifications and then SelectionChanged.
 */
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.TestStation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDANOR.LTT.ViewModels
{
    public class TestStationSelection : PropertyChangedBase
    {
        /// <summary>
        /// -1 means nothing is selected; it stays -1 when the constructor gets an empty station
        /// list.
        /// </summary>
        private int currentIndex = -1;
        private TestStationViewModel currentTestStation;
        private int currentDisplayIndex = -1;
        /// <summary>
        /// Holds the CurrentIndex value from before the latest change, so it is -1 after the first
        /// selection.
        /// </summary>
        private int lastIndex;
        private UiCommand nextCommand;
        private UiCommand prevCommand;

        public IList<TestStationViewModel> TestStations { get; set; }
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Each real change moves the old station into PreviousStation before the new one is
        /// stored; assigning the same instance does nothing.
        /// </summary>
        public TestStationViewModel CurrentStation
        {
            get => currentTestStation;
            set
            {
                if (currentTestStation != value)
                {
                    PreviousStation = currentTestStation;
                    currentTestStation = value;
                    OnPropertyChanged("CurrentStation");
                }
            }
        }

        public TestStationViewModel PreviousStation { get; set; }

        public ReadOnlyCollection<int> Indizes { get; private set; }
        public ReadOnlyCollection<int> DisplayIndizes { get; private set; }

        /// <summary>
        /// The setter and CurrentDisplayIndex call each other; the equality guards stop the loop.
        /// Example: station index 3 with display index 1. Setting 3 finds that station and sets
        /// CurrentDisplayIndex to 1. That maps back to index 3, which is already current, so it
        /// returns, and notifications and SelectionChanged fire once.
        /// </summary>
        public int CurrentIndex
        {
            get => currentIndex;
            set
            {
                if (currentIndex != value)
                {
                    // This must run before currentIndex is overwritten, or LastIndex would get the
                    // new value.
                    this.LastIndex = currentIndex;
                    currentIndex = value;
                    CurrentStation = TestStations.FirstOrDefault(x => x.TestStationIndex == currentIndex);
                    // Sets the display index only after CurrentStation has been set, because its
                    // own setter looks the station up again.
                    CurrentDisplayIndex = CurrentStation.TestStationDisplayIndex;
                    OnPropertyChanged("CurrentIndex");
                    RaiseSelectionChanged();
                }
            }
        }

        public int LastIndex
        {
            get => lastIndex;
            private set
            {
                lastIndex = value;
            }
        }

        /// <summary>
        /// Maps a display index to a station index through TestStations. Its own notification fires
        /// before CurrentIndex changes, so listeners see the new display index first.
        /// </summary>
        public int CurrentDisplayIndex
        {
            get => currentDisplayIndex;
            set
            {
                if (currentDisplayIndex != value)
                {
                    currentDisplayIndex = value;
                    OnPropertyChanged("CurrentDisplayIndex");
                    CurrentIndex = TestStations.FirstOrDefault(x => x.TestStationDisplayIndex == currentDisplayIndex).TestStationIndex;
                }
            }
        }

        /// <summary>
        /// Created on first access and reused after that, so bindings share one command instance.
        /// </summary>
        public UiCommand NextCommand
        {
            get
            {
                if (nextCommand == null)
                {
                    nextCommand = new UiCommand(Resources.Resources.TXT_NEXT, Resources.Resources.TXT_NEXT, new DelegateCommand((object param) => NextTestStation(), (object param) => CanSwitchNext()), CommandPosition.BOTTOM);
                }
                return nextCommand;
            }
        }

        /// <summary>
        /// "Next" means the next entry in Indizes, which is the order of the station list passed
        /// in, not the next number. It depends on CanSwitchNext to stop it going past the last
        /// entry.
        /// </summary>
        private void NextTestStation()
        {
            var index = Indizes.IndexOf(currentIndex);
            if (index >= 0)
            {
                CurrentIndex = Indizes[++index];
            }
        }

        /// <summary>
        /// Returns false when there is no index list, when the current index is not in the list, or
        /// when the current index is the last entry.
        /// </summary>
        private bool CanSwitchNext()
        {
            if (Indizes == null)
                return false;
            var index = Indizes.IndexOf(currentIndex);
            if (index >= 0 && index < Indizes.Count - 1)
            {
                return true;
            }
            return false;
        }

        public UiCommand PreviousCommand
        {
            get
            {
                if (prevCommand == null)
                {
                    prevCommand = new UiCommand(Resources.Resources.TXT_PREV, Resources.Resources.TXT_PREV, new DelegateCommand((object param) => PreviousTestStation(), (object param) => CanSwitchPrev()), CommandPosition.BOTTOM);
                }
                return prevCommand;
            }
        }

        /// <summary>
        /// Needs a position of at least 1, so the first entry, and an index not in the list, leave
        /// the selection as it is.
        /// </summary>
        private void PreviousTestStation()
        {
            var index = Indizes.IndexOf(currentIndex);
            if (index >= 1)
            {
                CurrentIndex = Indizes[--index];
            }
        }

        private bool CanSwitchPrev()
        {
            if (Indizes == null)
                return false;
            var index = Indizes.IndexOf(currentIndex);
            if (index >= 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Indizes and DisplayIndizes are snapshots, so stations added to TestStations later are
        /// not reachable by the commands. A currentIndex of -1 selects the first station in the
        /// list.
        /// </summary>
        public TestStationSelection(IList<TestStationViewModel> testStations, int currentIndex = -1)
        {
            this.TestStations = testStations;
            Indizes = new ReadOnlyCollection<int>(testStations.Select(x => x.TestStationIndex).ToList());
            DisplayIndizes = new ReadOnlyCollection<int>(testStations.Select(x => x.TestStationDisplayIndex).ToList());
            if (Indizes.Count > 0)
            {
                if (currentIndex == -1)
                {
                    currentIndex = Indizes[0];
                }
                this.CurrentIndex = currentIndex;
            }
        }

        /// <summary>
        /// Raised after the CurrentIndex notification, when CurrentStation, CurrentDisplayIndex and
        /// LastIndex are already updated.
        /// </summary>
        private void RaiseSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new EventArgs());
            }
        }
    }
}
