/*
 * Pairs scan inputs into rows that link a station, a cable and a DUT, and classifies each input by
 * the prefix it starts with. AddItem drives a small state machine: a first scan picks or creates
 * the active row and sets which kind of input must follow, and the second scan completes the pair,
 * moving an already known station or DUT from its old row into the current one before resetting to
 * accept any input. Rows left with fewer than two names can be dropped. Events report added cables
 * and DUTs and removed rows, and GetResults exposes the list being built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationScanner
{
    public class Scanner
    {
        /// <summary>
        /// The prefixes are static, so the three-argument constructor changes them for every
        /// Scanner instance and for the static classification helpers.
        /// </summary>
        public static string StationPrefix = "Station_";
        public static string DutPrefix = "DUT_";
        public static string CablePrefix = "Cable_";

        /// <summary>
        /// Rows collected so far; each holds one station, one cable and one DUT device, any of
        /// which may have an empty name.
        /// </summary>
        private IList<TestStationConfigScanResult> _resultData;
        /// <summary>
        /// Row picked by the first scan of a pair; it is null between pairs.
        /// </summary>
        private TestStationConfigScanResult _currentItem;
        /// <summary>
        /// Kind of the pair's first scan; UpdateScanResult reads it to decide whether the station
        /// or the DUT is moved.
        /// </summary>
        private InputTypes _previousItem;
        /// <summary>
        /// Kind of input AddItem accepts next; Any means a new pair starts.
        /// </summary>
        private InputTypes _expectedItem;
        /// <summary>
        /// First input of the current pair, used to ignore the same scan arriving twice in a row.
        /// </summary>
        private string _lastInput;

        /// <summary>
        /// Only Any, Cable and StationOrDut are ever stored in _expectedItem, while Station, Cable,
        /// Dut and Any are used for _previousItem.
        /// </summary>
        private enum InputTypes
        {
            Cable, Any, StationOrDut, Dut, Station
        }

        public event Action<string> OnCableAdded;
        public event Action<string> OnDutAdded;
        public event Action OnItemRemoved;

        public Scanner()
        {
            _resultData = new List<TestStationConfigScanResult>();
            _expectedItem = InputTypes.Any;
            _lastInput = string.Empty;
        }

        /// <summary>
        /// Rejects a blank station or cable prefix; the DUT prefix is taken as given.
        /// </summary>
        public Scanner(string stationPrefix, string cablePrefix, string dutPrefix) : this()
        {
            if (string.IsNullOrWhiteSpace(stationPrefix))
            {
                throw new InvalidOperationException("Station prefix can not be empty");
            }

            if (string.IsNullOrWhiteSpace(cablePrefix))
            {
                throw new InvalidOperationException("Cable prefix can not be empty");
            }

            StationPrefix = stationPrefix;
            CablePrefix = cablePrefix;
            DutPrefix = dutPrefix;
        }

        public void AddItem(string input)
        {
            // A repeat of the pair's first scan is ignored; _lastInput is set only by a first scan
            // and is cleared when the pair ends or is aborted.
            if (_lastInput.Equals(input))
            {
                return;
            }

            if (_expectedItem == InputTypes.Any)
            {
                ProcessAnyFirstInput(input);
            }
            else if (_expectedItem == InputTypes.StationOrDut)
            {
                ProcessStationOrDutSecondInput(input);
            }
            else if(_expectedItem == InputTypes.Cable)
            {
                ProcessCableSecondInput(input);
            }
        }

        private void ProcessAnyFirstInput(string input)
        {
            // Classification order is station, then cable, then DUT. An input that matches no
            // prefix changes nothing except _lastInput.
            if (IsStationInput(input))
            {
                ProcessStationFirstInput(input);
            }
            else if (IsCableInput(input))
            {
                ProcessCableFirstInput(input);
            }
            else if (IsDutInput(input))
            {
                ProcessDutFirstInput(input);
            }
            _lastInput = input;
        }

        private void ProcessStationFirstInput(string input)
        {
            // Each first scan clears all active flags, so only the devices of the current pair are
            // shown as active.
            DeactivateAllDevices();
            var newStationResult = GetScanResultWhereStationIsEqualTo(input);
            // An unknown station gets a new row holding only its name; unlike cables and DUTs, no
            // added event is raised for it.
            if (newStationResult == null)
            {
                newStationResult = new TestStationConfigScanResult(StationPrefix);
                newStationResult.Station.Name = input;
                _resultData.Add(newStationResult);
            }
            SetStationToActive(input);

            _previousItem = InputTypes.Station;
            // A station must be followed by a cable.
            _expectedItem = InputTypes.Cable;
            _currentItem = newStationResult;
        }

        /// <summary>
        /// Public so callers can clear all active flags; it also runs at the start of every pair.
        /// </summary>
        public void DeactivateAllDevices()
        {
            foreach (var scanResult in _resultData)
            {
                scanResult.Cable.IsActive = false;
                scanResult.Station.IsActive = false;
                scanResult.DUT.IsActive = false;
            }
        }

        private void ProcessCableFirstInput(string input)
        {
            DeactivateAllDevices();
            // A known cable reuses its row; otherwise a new row is created and OnCableAdded fires.
            var newResultCable = GetScanResultWhereCableIsEqualTo(input);
            if (newResultCable == null)
            {
                newResultCable = new TestStationConfigScanResult(StationPrefix);
                newResultCable.Cable.Name = input;
                newResultCable.Cable.IsActive = true;
                _resultData.Add(newResultCable);
                OnCableAdded?.Invoke(input);
            }
            SetCableToActive(input);

            _previousItem = InputTypes.Cable;
            // A cable may be followed by either a station or a DUT.
            _expectedItem = InputTypes.StationOrDut;
            _currentItem = newResultCable;
        }

        private void ProcessDutFirstInput(string input)
        {
            DeactivateAllDevices();
            // A known DUT reuses its row; otherwise a new row is created and OnDutAdded fires.
            var newResultDut = GetScanResultWhereDutIsEqualTo(input);
            if (newResultDut == null)
            {
                newResultDut = new TestStationConfigScanResult(StationPrefix);
                newResultDut.DUT.Name = input;
                newResultDut.DUT.IsActive = true;
                _resultData.Add(newResultDut);
                OnDutAdded?.Invoke(input);
            }
            SetDutToActive(input);

            _previousItem = InputTypes.Dut;
            // Like a station, a DUT must be followed by a cable.
            _expectedItem = InputTypes.Cable;
            _currentItem = newResultDut;
        }

        private static bool IsStationInput(string input)
        {
            return input.StartsWith(StationPrefix);
        }

        private static bool IsCableInput(string input)
        {
            return input.StartsWith(CablePrefix);
        }

        private static bool IsDutInput(string input)
        {
            // Excluding the other two prefixes keeps the priority station, then cable, then DUT,
            // even when the DUT prefix is also the start of one of them.
            return input.StartsWith(DutPrefix) && !IsCableInput(input) && !IsStationInput(input);
        }

        private void ProcessStationOrDutSecondInput(string input)
        {
            if (IsStationInput(input))
            {
                ProcessStationSecondInput(input);
            }
            else if (IsDutInput(input))
            {
                ProcessDutSecondInput(input);
            }
            else
            {
                // Throwing leaves the scanner still waiting for a station or DUT, and the first
                // scan's row is kept; AbortCurrentScan resets this state.
                throw new InvalidScannerInputException("Station or DUT was expected");
            }

            // Example: scanning Cable_7 and then Station_3 gives a row with the cable and station
            // set and an empty DUT, so it is kept. A row left with at most one name is removed.
            if (HasTwoEmptyEntries(_currentItem))
            {
                _resultData.Remove(_currentItem);
            }

            ClearPreviousValues();
        }

        private void ProcessStationSecondInput(string stationInput)
        {
            // A known station is moved into the current row, and an unknown one is simply named
            // there.
            TestStationConfigScanResult stationResult = GetScanResultWhereStationIsEqualTo(stationInput);
            if (stationResult == null)
            {
                _currentItem.Station.Name = stationInput;
            }
            else
            {
                UpdateStationResult(stationResult, _currentItem);
            }

            SetStationToActive(stationInput);
        }

        private void SetStationToActive(string stationInput)
        {
            var currentStationDevice = _resultData
                .Where(x => x.Station.Name.Equals(stationInput))
                .FirstOrDefault();
            if(currentStationDevice != null)
            {
                currentStationDevice.Station.IsActive = true;
            }
        }

        /// <summary>
        /// Copies the station name and active flag from source to target, then blanks the source
        /// station unless both are the same row. Example: Station_3 sits in row A and the current
        /// row B was started by Cable_7. B gets Station_3, and A keeps its other devices with an
        /// empty station.
        /// </summary>
        private void UpdateStationResult(TestStationConfigScanResult source, TestStationConfigScanResult target)
        {
            target.Station.Name = source.Station.Name;
            target.Station.IsActive = source.Station.IsActive;
            if (!AreTheSame(source, target))
            {
                source.Station.Name = string.Empty;
                source.Station.IsActive = false;
            }                
        }

        /// <summary>
        /// Compares list positions to tell whether two references are the same row entry.
        /// </summary>
        private bool AreTheSame(TestStationConfigScanResult source, TestStationConfigScanResult target)
        {
            return (_resultData.IndexOf(source) == _resultData.IndexOf(target));
        }

        private void ProcessDutSecondInput(string input)
        {
            TestStationConfigScanResult dutResult = GetScanResultWhereDutIsEqualTo(input);
            if (dutResult == null)
            {
                _currentItem.DUT.Name = input;
            }
            else
            {
                UpdateDutResult(dutResult, _currentItem);
            }
            // OnDutAdded fires for every DUT that completes a pair, whether or not the DUT was
            // already known.
            OnDutAdded?.Invoke(input);
            SetDutToActive(input);
        }

        private void SetDutToActive(string input)
        {
            var currentDutDevice = _resultData
                .Where(x => x.DUT.Name.Equals(input))
                .FirstOrDefault();
            if (currentDutDevice != null)
            {
                currentDutDevice.DUT.IsActive = true;
            }
        }

        /// <summary>
        /// Unlike the station case, the DUT device object itself moves to target. Assigning null to
        /// source makes its setter install a fresh empty Device.
        /// </summary>
        private void UpdateDutResult(TestStationConfigScanResult source, TestStationConfigScanResult target)
        {
            target.DUT = source.DUT;
            if (!AreTheSame(source, target))
            {
                source.DUT = null;
            }
        }

        /// <summary>
        /// Each of these lookups returns the first row whose device name matches the input exactly
        /// (ordinal and case-sensitive), or null if there is none.
        /// </summary>
        private TestStationConfigScanResult GetScanResultWhereStationIsEqualTo(string input)
        {
            return _resultData.Where(x => x.Station.Name.Equals(input)).FirstOrDefault();
        }

        private TestStationConfigScanResult GetScanResultWhereCableIsEqualTo(string input)
        {
            return _resultData.Where(x => x.Cable.Name.Equals(input)).FirstOrDefault();
        }

        private TestStationConfigScanResult GetScanResultWhereDutIsEqualTo(string input)
        {
            return _resultData.Where(x => x.DUT.Name.Equals(input)).FirstOrDefault();
        }

        /// <summary>
        /// True when at least two of the three names are null, empty or whitespace, meaning the row
        /// links nothing.
        /// </summary>
        private bool HasTwoEmptyEntries(TestStationConfigScanResult data)
        {
            string station = data.Station.Name;
            string cable = data.Cable.Name;
            string dut = data.DUT.Name;

            return (string.IsNullOrWhiteSpace(dut) && string.IsNullOrWhiteSpace(cable) ||
                            string.IsNullOrWhiteSpace(station) && string.IsNullOrWhiteSpace(cable) ||
                            string.IsNullOrWhiteSpace(station) && string.IsNullOrWhiteSpace(dut));
        }

        /// <summary>
        /// Ends the pair, so the next scan starts over and may be any kind of input.
        /// </summary>
        private void ClearPreviousValues()
        {
            _lastInput = string.Empty;
            _expectedItem = InputTypes.Any;
            _previousItem = InputTypes.Any;
            _currentItem = null;
        }

        private void ProcessCableSecondInput(string input)
        {
            // A wrong kind of input throws, and the scanner keeps waiting for a cable.
            if (!IsCableInput(input))
            {
                throw new InvalidScannerInputException("Cable was expected");
            }

            // For an unknown cable, it is attached to the current row or to a new row. For a known
            // cable, the current row's station or DUT is moved into that cable's row.
            var result = GetScanResultWhereCableIsEqualTo(input);
            if (result == null)
            {
                CreateOrUpdateNewScanResultWith(_currentItem, input);
            }
            else
            {
                // UpdateScanResult reads _previousItem, so it must run before ClearPreviousValues
                // resets it.
                UpdateScanResult(_currentItem, result);
            }

            // Example: a new DUT_5 creates its own row, and then Cable_1 is scanned, which is
            // already known in another row. DUT_5 moves to that row, the current row is left
            // empty, and so it is removed.
            if (IsCableAndAnotherEntryEmpty(_currentItem))
            {
                _resultData.Remove(_currentItem);
            }

            ClearPreviousValues();
            // Runs after the state reset, and fires for already known cables as well.
            OnCableAdded?.Invoke(input);
            SetCableToActive(input);
        }

        private void SetCableToActive(string input)
        {
            var currentCableDevice = _resultData
               .Where(x => x.Cable.Name.Equals(input))
               .FirstOrDefault();
            if (currentCableDevice != null)
            {
                currentCableDevice.Cable.IsActive = true;
            }
        }

        /// <summary>
        /// If the current row already has a cable, the new cable gets its own row, and the current
        /// row's station or DUT moves there. Example: scanning Station_3 (row holding Cable_1) and
        /// then Cable_9 yields a new row with Station_3 and Cable_9. The old row keeps Cable_1 with
        /// an empty station. Otherwise the cable is written into the current row.
        /// </summary>
        private void CreateOrUpdateNewScanResultWith(TestStationConfigScanResult source, string input)
        {
            if (IsCableSet(source))
            {
                TestStationConfigScanResult result = new TestStationConfigScanResult(StationPrefix);
                result.Cable.Name = input;
                _resultData.Add(result);
                UpdateScanResult(source, result);
            }
            else
            {
                source.Cable.Name = input;
            }
        }

        private bool IsCableSet(TestStationConfigScanResult result)
        {
            return !string.IsNullOrWhiteSpace(result.Cable.Name);
        }

        private void UpdateScanResult(TestStationConfigScanResult source, TestStationConfigScanResult target)
        {
            if (_previousItem == InputTypes.Station)
            {
                UpdateStationResult(source, target);
            }
            else if (_previousItem == InputTypes.Dut)
            {
                UpdateDutResult(source, target);
            }
        }

        private bool IsCableAndAnotherEntryEmpty(TestStationConfigScanResult data)
        {
            Device cable = data.Cable;
            Device station = data.Station;
            Device dut = data.DUT;

            return string.IsNullOrWhiteSpace(cable.Name) && string.IsNullOrWhiteSpace(station.Name)
                   || string.IsNullOrWhiteSpace(cable.Name) && string.IsNullOrWhiteSpace(dut.Name);
        }

        /// <summary>
        /// Returns the internal list itself, so later scanner changes are visible to the caller,
        /// and changes made by the caller affect the scanner.
        /// </summary>
        public IList<TestStationConfigScanResult> GetResults()
        {
            return _resultData;
        }

        /// <summary>
        /// Cancels a half-finished pair. It clears the active flags and resets the expected input,
        /// and if the current row holds fewer than two names, it removes that row and raises
        /// OnItemRemoved. Example: scanning a new Cable_7 and then aborting removes the row just
        /// created.
        /// </summary>
        public void AbortCurrentScan()
        {
            _previousItem = InputTypes.Any;
            _expectedItem = InputTypes.Any;
            DeactivateAllDevices();           
            if (_currentItem != null && HasTwoEmptyEntries(_currentItem))
            {
                _resultData.Remove(_currentItem);
                OnItemRemoved?.Invoke();
            }
            _currentItem = null;
            _lastInput = string.Empty;
        }
    }
}
