/*
 * Collects scanned codes from a text box, feeds them to a Scanner and shows its results as
 * Devices. The constructor builds the Scanner from the configured prefixes, replays existing
 * station assignments into it, then deactivates all devices and fills Devices. Each terminated
 * input is cleaned, truncated and passed to the scanner. Scanner events add newly seen cables and
 * DUTs to the shared item lists, or rebuild Devices when an item is removed. OnApply saves the
 * character limit to the main configuration.
 */
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.ItemList;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.ViewModels.TestStation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Media;
using System.Resources;
using System.Threading.Tasks;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationScanner
{
    public class TestStationScanViewModel : DialogViewModelBase
    {

        private ObservableCollection<TestStationConfigScanResult> _devices;
        private string _scanInputText;
        private string _errorText;
        /// <summary>
        /// These are the characters Windows rejects in file names; ScanInputText strips them on
        /// every assignment.
        /// </summary>
        List<string> _invalidCharacters = new List<string>() { "<", ">", ":", "\"", "/", "\\", "|", "?", "*" };
        private Scanner _scanner;
        private bool _scanAborted;

        public ObservableCollection<TestStationConfigScanResult> Devices
        {
            get { return _devices; }
            set
            {
                SetProperty(ref _devices, value);
            }
        }

        public string ScanInputText
        {
            get { return _scanInputText; }
            set
            {
                foreach (var invalidChar in _invalidCharacters)
                {
                    value = value.Replace(invalidChar, "");
                }
                SetProperty(ref _scanInputText, value);
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                SetProperty(ref _errorText, value);
            }
        }

        /// <summary>
        /// Scans longer than this keep only their trailing characters. OnApply persists the value.
        /// </summary>
        public int MaxCharacters { get; set; }

        public List<ItemListBase<string>> CableItems { get; private set; }
        public List<ItemListBase<DUT>> DutItems { get; private set; }
        public DelegateCommand AbortCurrentScanCommand { get; private set; }

        public TestStationScanViewModel(TestStationCollection testStations, List<ItemListBase<string>> cableItems, List<ItemListBase<DUT>> dutItems)
        {
            // Must run before SetStations, which feeds items into _scanner.
            InitScanner();
            DisplayName = "TestStation Scanner";
            ScanInputText = string.Empty;
            MaxCharacters = GlobalConfig.MainConfig.ScannerSettings.ScannerMaxChars;
            DutItems = dutItems;
            CableItems = cableItems;
            SetStations(testStations);
            AbortCurrentScanCommand = new DelegateCommand(OnAbortCurrentScan);
        }

        public override bool OnApply()
        {
            GlobalConfig.MainConfig.ScannerSettings.ScannerMaxChars = MaxCharacters;
            GlobalConfig.SaveMainConfig();

            return base.OnApply();
        }

        private void InitScanner()
        {
            _scanner = new Scanner(GlobalConfig.MainConfig.ScannerSettings.ScannerStationPrefix, GlobalConfig.MainConfig.ScannerSettings.ScannerCablePrefix, GlobalConfig.MainConfig.ScannerSettings.ScannerDutPrefix);
            _scanner.OnCableAdded += CableAdded;
            _scanner.OnDutAdded += DutAdded;
            _scanner.OnItemRemoved += ItemRemoved;
        }

        private void SetStations(TestStationCollection testStations)
        {
            foreach (var station in testStations)
            {
                // Only stations whose cable id carries the cable prefix are replayed. Each one
                // feeds the station tag and cable id. When the DUT name also carries the DUT
                // prefix, the cable id is fed again, followed by the DUT name.
                if (station.CableId.StartsWith(Scanner.CablePrefix))
                {
                    _scanner.AddItem(Scanner.StationPrefix + station.TestStationDisplayIndex.ToString());
                    _scanner.AddItem(station.CableId);
                    if (station.DUT.Name.StartsWith(Scanner.DutPrefix))
                    {
                        _scanner.AddItem(station.CableId);
                        _scanner.AddItem(station.DUT.Name);
                    }
                }
            }
            _scanner.DeactivateAllDevices();
            InitDevices();
        }

        public void ScanInputChanged()
        {
            // Input is processed only once it ends in a newline or space, so partial text typed
            // between keystrokes is ignored.
            if (IsTerminatedString(ScanInputText))
            {
                try
                {
                    var inputText = PrepareInputText(ScanInputText);
                    if (inputText.Length > MaxCharacters)
                    {
                        // Keeps the last MaxCharacters characters. For example, "ABCDEF" with a
                        // limit of 4 becomes "CDEF".
                        inputText = new string(inputText.Reverse().Take(MaxCharacters).Reverse().ToArray());
                    }
                    _scanner.AddItem(inputText);
                    InitDevices();
                    ErrorText = string.Empty;
                }
                catch (InvalidScannerInputException ex)
                {
                    ErrorText = GetErrorText(ex.Message);
                    PlayErrorSoundAsync();
                }
                // Cleared after both success and failure, so the next scan starts from an empty
                // box.
                ScanInputText = string.Empty;
            }
        }

        private bool IsTerminatedString(string scanInputText)
        {
            return !string.IsNullOrWhiteSpace(scanInputText) && (scanInputText.EndsWith("\n") || scanInputText.EndsWith(" "));
        }

        private string PrepareInputText(string scanInputText)
        {
            // Removes every "QR" occurrence anywhere in the text, then trims off the terminating
            // newline or space.
            return scanInputText.Replace("QR", "").Trim();
        }

        private string GetErrorText(string errorMsg)
        {
            // A message mentioning "cable" in any letter case asks for a cable; every other
            // message asks for a station or DUT.
            if (errorMsg.ToLower().Contains("cable"))
                return $"{errorMsg}. Please enter a cable.";

            return $"{errorMsg}. Plese enter a station or a DUT.";
        }

        private async void PlayErrorSoundAsync()
        {
            // Fire-and-forget: PlaySync runs on a thread-pool thread, so ScanInputChanged returns
            // without waiting for the sound.
            await Task.Run(() => PlayErrorSound());
        }

        private static void PlayErrorSound()
        {
            // Any exception during playback is swallowed, so a sound failure does not affect
            // scanning.
            try
            {
                System.Media.SoundPlayer snd = new System.Media.SoundPlayer(Resources.Resources.AlarmSound);
                snd.PlaySync();
            }
            catch (Exception)
            {
            }
        }

        private void DutAdded(string dutName)
        {
            // Handler for the scanner's DUT event; it adds a DUT item only when no item with that
            // name is listed yet.
            if (DutItems.Where(x => x.ItemName.Equals(dutName)).FirstOrDefault() == null)
            {
                DutItems.Add(new DutItemList(new DUT { Name = dutName }, true));
            }
        }

        private void CableAdded(string cableName)
        {
            // Same rule as DutAdded, applied to the cable list.
            if (CableItems.Where(x => x.ItemName.Equals(cableName)).FirstOrDefault() == null)
            {
                CableItems.Add(new CableIdItemList(cableName, true));
            }
        }

        private void ItemRemoved()
        {
            InitDevices();
        }

        private void InitDevices()
        {
            // Replaces the whole collection rather than editing it, so bindings see the new
            // instance through SetProperty.
            Devices = new ObservableCollection<TestStationConfigScanResult>(_scanner.GetResults());
        }


        public bool ScanAborted
        {
            get { return _scanAborted; }
            set
            {
                SetProperty(ref _scanAborted, value);
            }
        }

        private void OnAbortCurrentScan(object obj)
        {
            // Resetting to false before setting true makes the value change on every abort, even
            // if the previous abort left it true.
            ScanAborted = false;
            _scanner.AbortCurrentScan();
            ErrorText = string.Empty;
            ScanAborted = true;
        }
    }

    public class Device : PropertyChangedBase
    {
        private bool _isActive = false;
        private string _name;

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                SetProperty(ref _isActive, value);
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Null is stored as an empty string, so Name is never null.
                if (value == null)
                    value = string.Empty;

                SetProperty(ref _name, value);
            }
        }

        public Device()
        {
            this.Name = string.Empty;
            this.IsActive = false;
        }

        public Device(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// Caught in ScanInputChanged, where its message decides which prompt is shown and triggers the
    /// error sound.
    /// </summary>
    public class InvalidScannerInputException : Exception
    {
        public InvalidScannerInputException()
        {
        }

        public InvalidScannerInputException(string msg) : base(msg)
        {
        }
    }
}
