/*
 * View models for error counting and limit configuration, all working on Entity Framework
 * entities. DutErrorViewModel wraps one DutError: it counts errors, derives a display ErrorState
 * from the counts, and raises two counter events that are throttled by a cooldown. Its
 * configurable properties read from ConfigContext while that context is open, and their edits stay
 * in private staging fields until ApplyChanges copies them into the wrapped entity.
 * LimitsPerDutType builds the filterable signal list for one DUT type. LimitViewModel wraps a
 * Limit, validates the error number and the name each time they are set, re-enables the dialog's
 * ApplyCommand by scanning every limit, and reports its messages through IDataErrorInfo.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.TS;
using RENDANOR.LTT.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using RENDANOR.LTT.ViewModels.Main;

namespace RENDANOR.LTT.ViewModels.Advanced
{ 
    public class DutErrorViewModel : ViewModels.Base.PropertyChangedBase
    {
        /// <summary>
        /// Minimum gap between two raisings of the same counter event. A raise that comes within 10
        /// s of the last one is dropped, not queued. The field is static and mutable, so a change
        /// applies to every instance.
        /// </summary>
        public static TimeSpan ERROR_COUNTER_CHANGED_COOLDOWN = new TimeSpan(0, 0, 10);
        /// <summary>
        /// Entity taken from ConfigContext whose ErrorEnabled or ErrorMaxCount was edited through a
        /// setter. ApplyChanges copies it into DutError and clears it.
        /// </summary>
        private Model.EF.DutError dutErrorConfig;
        private ErrorState errorCountState;
        /// <summary>
        /// Same staging role as dutErrorConfig, but for the GlobalError found by LimitId.
        /// </summary>
        private Model.EF.GlobalError globalErrorConfig;
        private bool showTotalErrorCount = true;
        private TS.TestResult result;
        /// <summary>
        /// Both timestamps start at DateTime.MinValue, so the first raise of each event always
        /// passes the cooldown check.
        /// </summary>
        private DateTime lastErrorCounterChangedToOne;
        private DateTime lastErrorCounterChanged;

        /// <summary>
        /// Picks the display text. An empty limitName, or a limitName that parses to errNum, gives
        /// signalName. Otherwise, errNum below SYSTEM_ERROR_RANGE gives the system error text.
        /// Anything else gives the combined form, e.g. signal "VBAT" with limit "Max" gives "VBAT @
        /// Max".
        /// </summary>
        public static string GetErrorText(int errNum, string signalName, string limitName)
        {
            // True only when limitName is an integer equal to errNum, e.g. limitName "17" with
            // errNum 17.
            bool isErrorNumber = false;
            if (int.TryParse(limitName, out int val))
                isErrorNumber = val == errNum;

            if (string.IsNullOrEmpty(limitName))
                return signalName;
            else if (isErrorNumber)
                return signalName;
            else if (errNum < MainViewModel.SYSTEM_ERROR_RANGE)
                return SystemError.GetSystemErrorText(errNum);

            return signalName + " @ " + limitName;
        }

        public event EventHandler ErrorCounterChanged;

        public event EventHandler ErrorCounterChangedToOne;

        public Model.EF.LttConfigModel ConfigContext { get; set; }

        public Model.EF.DutError DutError { get; private set; }

        public int DutId { get { return DutError == null ? 0 : DutError.DutId; } }

        public int ErrorCount
        {
            get
            {
                // ShowTotalErrorCount decides which counter is shown. UpdateErrorState compares
                // this value with ErrorTempCount.
                if (ShowTotalErrorCount)
                    return ErrorTotalCount;
                return ErrorTempCount;
            }
        }

        public bool ErrorEnabled
        {
            get
            {
                // Prefers the entity tracked by the open context, found by its key values LimitId,
                // OrderId and DutId, so unsaved edits show. If the context is missing, disposed,
                // or has no match, the wrapped DutError is used.
                if (ConfigContext != null && !ConfigContext.IsDisposed)
                {
                    var dutError = ConfigContext.DutErrors.Find(DutError.LimitId, DutError.OrderId, DutError.DutId);
                    if (dutError != null)
                        return dutError.ErrorEnabled;
                }

                return DutError == null ? false : DutError.ErrorEnabled;
            }
            set
            {
                // The value is written only to the context's entity and staged in dutErrorConfig.
                // Without an open context or a matching row, the assignment is silently dropped,
                // and DutError stays unchanged until ApplyChanges.
                if (ConfigContext != null && !ConfigContext.IsDisposed)
                {
                    var dutError = ConfigContext.DutErrors.Find(DutError.LimitId, DutError.OrderId, DutError.DutId);
                    if (dutError != null)
                    {
                        if (dutError.ErrorEnabled != value)
                        {
                            dutErrorConfig = dutError;
                            dutErrorConfig.ErrorEnabled = value;
                            OnPropertyChanged();
                        }
                    }
                }
            }
        }

        public int ErrorMaxCount
        {
            get
            {
                if (ConfigContext != null && !ConfigContext.IsDisposed)
                {
                    var dutError = ConfigContext.DutErrors.Find(DutError.LimitId, DutError.OrderId, DutError.DutId);
                    if (dutError != null)
                        return dutError.ErrorMaxCount;
                }

                return DutError == null ? 0 : DutError.ErrorMaxCount;
            }
            set
            {
                if (ConfigContext != null && !ConfigContext.IsDisposed)
                {
                    var dutError = ConfigContext.DutErrors.Find(DutError.LimitId, DutError.OrderId, DutError.DutId);
                    if (dutError != null)
                    {
                        if (dutError.ErrorMaxCount != value)
                        {
                            dutErrorConfig = dutError;
                            dutErrorConfig.ErrorMaxCount = value;
                            OnPropertyChanged();
                        }
                    }
                }
            }
        }

        public int ErrorNumber
        {
            get { return DutError == null ? 0 : DutError.ErrorNumber; }
            set
            {
                // Writes straight into the wrapped entity and raises no PropertyChanged, unlike
                // the config-backed properties.
                if (DutError.ErrorNumber != value)
                {
                    DutError.ErrorNumber = value;
                }
            }
        }

        public ErrorState ErrorState
        {
            get
            {
                // Forcing OFF overwrites the stored state. After colours or the state are enabled
                // again, the value stays OFF until UpdateErrorState assigns a new one.
                if (!GlobalConfig.MainConfig.Flags.ShowErrorStatusColors || ErrorStateDisabled)
                    ErrorState = ErrorState.OFF;
                return errorCountState;
            }
            set
            {
                if (errorCountState != value)
                {
                    errorCountState = value;
                }
            }
        }

        public bool ErrorStateDisabled { get; set; }

        public int ErrorTempCount { get { return DutError == null ? 0 : DutError.ErrorTempCount; } }

        public int ErrorTotalCount { get { return DutError == null ? 0 : DutError.ErrorTotalCount; } }

        public string ErrorText { get { return GetErrorText(ErrorNumber, SignalName, LimitName); } }

        public bool GlobalErrorEnabled
        {
            get
            {
                if (ConfigContext != null && !ConfigContext.IsDisposed)
                {
                    // The global error is keyed by LimitId alone, so every DUT error of one limit
                    // shares it.
                    var gError = ConfigContext.GlobalErrors.Find(DutError.LimitId);
                    if (gError != null)
                        return gError.ErrorEnabled;
                }

                return DutError?.GlobalError == null ? false : DutError.GlobalError.ErrorEnabled;
            }
            set
            {
                if (ConfigContext != null && !ConfigContext.IsDisposed)
                {
                    var gError = ConfigContext.GlobalErrors.Find(DutError.LimitId);
                    if (gError != null)
                    {
                        if (gError.ErrorEnabled != value)
                        {
                            globalErrorConfig = gError;
                            globalErrorConfig.ErrorEnabled = value;
                            OnPropertyChanged();
                        }
                    }
                }
            }
        }
        public int GlobalErrorMaxCount
        {
            get
            {
                if (ConfigContext != null && !ConfigContext.IsDisposed)
                {
                    var gError = ConfigContext.GlobalErrors.Find(DutError.LimitId);
                    if (gError != null)
                        return gError.ErrorMaxCount;
                }

                return DutError?.GlobalError == null ? 0 : DutError.GlobalError.ErrorMaxCount;
            }
            set
            {
                if (ConfigContext != null && !ConfigContext.IsDisposed)
                {
                    var gError = ConfigContext.GlobalErrors.Find(DutError.LimitId);
                    if (gError != null)
                    {
                        if (gError.ErrorMaxCount != value)
                        {
                            globalErrorConfig = gError;
                            globalErrorConfig.ErrorMaxCount = value;
                            OnPropertyChanged();
                        }
                    }
                }
            }
        }

        public bool IsExternal { get; private set; }

        public int LimitId { get { return DutError == null ? 0 : DutError.LimitId; } }

        public string LimitName { get; set; }

        public TS.TestResult Result
        {
            get { return result; }
            set
            {
                // When the current result is null, any assignment, including null, raises
                // PropertyChanged. Otherwise it raises only when Equals reports a difference.
                if (result == null || !result.Equals(value))
                {
                    result = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool ShowTotalErrorCount
        {
            get { return showTotalErrorCount; }
            set
            {
                if (showTotalErrorCount != value)
                {
                    showTotalErrorCount = value;
                    // ErrorCount is derived from this flag, so ErrorCount is the property
                    // notified. ShowTotalErrorCount itself gets no notification.
                    OnPropertyChanged("ErrorCount");
                }
            }
        }

        public string SignalDescription { get; private set; }
        public string SignalName { get; set; }

        public int StationIndex { get; private set; }

        public bool IsStationRunning
        {
            get; set;
        }

        /// <summary>
        /// Names, station index and the external flag are filled by Init from the entity's
        /// navigation properties.
        /// </summary>
        public DutErrorViewModel(Model.EF.DutError error)
        {
            Init(error);
        }

        /// <summary>
        /// Placeholder with an empty entity. Names stay null and all counts are the entity
        /// defaults.
        /// </summary>
        public DutErrorViewModel(int stationIndex)
        {
            DutError = new Model.EF.DutError();
            StationIndex = stationIndex;
        }

        /// <summary>
        /// Builds a summary from the first per-station entry. With a GlobalError it wraps that same
        /// DutError entity, so it shows the first station's counts. Without one, only identity
        /// fields are copied into a fresh entity. A null or empty list leaves DutError null, and
        /// the null-guarded getters then return 0 or false.
        /// </summary>
        public DutErrorViewModel(IList<DutErrorViewModel> errorPerStation)
        {
            if (errorPerStation != null)
            {
                var f = errorPerStation.FirstOrDefault();

                if (f != null)
                {
                    if (f.DutError.GlobalError != null)
                    {
                        Init(f.DutError);
                    }
                    else
                    {
                        DutError = new Model.EF.DutError();
                        ErrorNumber = f.ErrorNumber;
                        SignalName = f.SignalName;
                        LimitName = f.LimitName;
                        IsExternal = f.IsExternal;
                    }
                }
            }
        }

        /// <summary>
        /// For errors not tied to a configured limit. ErrorText then falls back to the signal name
        /// or the system error text.
        /// </summary>
        public DutErrorViewModel(string signalName, string limitName, bool isExternal = false)
        {
            DutError = new Model.EF.DutError();
            SignalName = signalName;
            LimitName = limitName;
            IsExternal = isExternal;
        }

        /// <summary>
        /// Copies only the fields edited through setters since the last call. Clearing both staging
        /// fields makes a second call a no-op.
        /// </summary>
        public void ApplyChanges()
        {
            if (dutErrorConfig != null)
            {
                DutError.ErrorMaxCount = dutErrorConfig.ErrorMaxCount;
                DutError.ErrorEnabled = dutErrorConfig.ErrorEnabled;
                dutErrorConfig = null;
            }
            if (globalErrorConfig != null)
            {
                DutError.GlobalError.ErrorMaxCount = globalErrorConfig.ErrorMaxCount;
                DutError.GlobalError.ErrorEnabled = globalErrorConfig.ErrorEnabled;
                globalErrorConfig = null;
            }
        }

        /// <summary>
        /// Both filters must pass, and an empty filter passes everything. A text filter containing
        /// '*' becomes a regex where '*' stands for letters, digits, '@', '_' and '-'. Regex.Match
        /// is not anchored, so the pattern may match anywhere, while a filter without '*' must be a
        /// prefix. Example: "volt*" matches "voltage @ max", but "age" does not match "voltage".
        /// </summary>
        public static bool FilterDutError(int errorNumber, string errorText, string errorNumberFilter, string errorTextFilter)
        {
            var errNum = errorNumber.ToString();
            errorText = errorText == null ? string.Empty : errorText.ToLower();
            // The number filter keeps its case and is compared as a prefix of the decimal error
            // number, e.g. filter "12" passes 1234 and "23" does not.
            errorNumberFilter = errorNumberFilter == null ? string.Empty : errorNumberFilter.ToString();
            errorTextFilter = errorTextFilter == null ? string.Empty : errorTextFilter.ToLower();
            bool filterResultErrorText = true;
            bool filterResultErrorNumber = true;
            if (errorNumberFilter.Equals(string.Empty) && errorTextFilter.Equals(string.Empty))
            {
                return true;
            }
            else if (!errorTextFilter.Equals(string.Empty))
            {
                if (errorTextFilter.Contains("*"))
                {
                    // Regex metacharacters in the filter other than '*' reach Regex unescaped.
                    string matchTmp = errorTextFilter.Replace("*", "([A-Za-z0-9@_-]*)");
                    var matchRes = System.Text.RegularExpressions.Regex.Match(errorText, matchTmp);
                    if (!matchRes.Success)
                    {
                        filterResultErrorText = false;
                    }
                }
                else if (!errorText.StartsWith(errorTextFilter))
                {
                    filterResultErrorText = false;
                }

            }
            if (!errorNumberFilter.Equals(string.Empty))
            {
                if (!errNum.StartsWith(errorNumberFilter))
                    filterResultErrorNumber = false;
            }
            if (filterResultErrorText && filterResultErrorNumber)
                return true;
            return false;
        }

        /// <summary>
        /// The later checks overwrite the earlier ones. Count 0 gives NOFAILURE. Count &gt; 0 with
        /// temp 0 gives FAILURE_ACK. Temp ≠ 0 gives FAILURE_PREV on a new cycle and FAILURE_CURRENT
        /// otherwise. When the temp count is shown, ErrorCount &gt; 0 means temp &gt; 0, so
        /// FAILURE_ACK only occurs while the total is shown.
        /// </summary>
        public void UpdateErrorState(bool newCycle)
        {
            if (ErrorCount == 0)
            {
                ErrorState = ErrorState.NOFAILURE;
                return;
            }
            if (ErrorCount > 0)
            {
                ErrorState = ErrorState.FAILURE_CURRENT;
            }
            if (ErrorCount > 0 && ErrorTempCount == 0)
            {
                ErrorState = ErrorState.FAILURE_ACK;
            }
            if (newCycle && ErrorCount > 0 && ErrorTempCount != 0)
            {
                ErrorState = ErrorState.FAILURE_PREV;
            }
        }

        /// <summary>
        /// Resets the chosen counters and notifies each one. Both events are still raised
        /// afterwards, subject to the cooldown, even though the counters are now zero.
        /// </summary>
        public void ResetErrorCounter(ErrorCounterType type)
        {
            if (DutError == null)
                return;

            if (type == ErrorCounterType.BOTH || type == ErrorCounterType.TEMP)
            {
                DutError.ErrorTempCount = 0;
                OnPropertyChanged("ErrorTempCount");
            }

            if (type == ErrorCounterType.BOTH || type == ErrorCounterType.TOTAL)
            {
                DutError.ErrorTotalCount = 0;
                OnPropertyChanged("ErrorTotalCount");
            }

            RaiseErrorCounterChanged();
            OnPropertyChanged("ErrorCount");
            RaiseErrorCounterChangedToOne();
        }

        /// <summary>
        /// Both counters always grow together. The "to one" event fires on the first error after
        /// either counter was reset, e.g. temp reset to 0 with total 7 gives temp 1 and total 8,
        /// which fires it. UpdateErrorState(false) can never yield FAILURE_PREV here.
        /// </summary>
        public void IncrementErrorCount()
        {
            if (DutError != null)
            {
                DutError.ErrorTempCount++;
                DutError.ErrorTotalCount++;

                if (DutError.ErrorTempCount == 1 || DutError.ErrorTotalCount == 1)
                    RaiseErrorCounterChangedToOne();

                OnPropertyChanged("ErrorCount");
                OnPropertyChanged("ErrorTotalCount");
                OnPropertyChanged("ErrorTempCount");

                UpdateErrorState(false);

                RaiseErrorCounterChanged();
            }
        }

        /// <summary>
        /// A null entity leaves DutError unset. StationIndex falls back to 0 when the test order,
        /// the DUT or its index is missing. Names and the external flag come only from
        /// GlobalError.Limit, so without them LimitName and SignalName stay null.
        /// </summary>
        private void Init(Model.EF.DutError error)
        {
            if (error == null)
                return;

            DutError = error;
            if (error.TestOrder != null && error.TestOrder.DUT != null)
            {
                StationIndex = error.TestOrder.DUT.TestStationIndex.GetValueOrDefault();
            }
            if (error.GlobalError != null && error.GlobalError.Limit != null)
            {
                LimitName = error.GlobalError.Limit.Name;
                IsExternal = error.GlobalError.Limit.External;
                if (error.GlobalError.Limit.Signal2DutType != null && error.GlobalError.Limit.Signal2DutType.Signal != null)
                {
                    SignalName = error.GlobalError.Limit.Signal2DutType.Signal.Name;
                    SignalDescription = error.GlobalError.Limit.Signal2DutType.Signal.Description;
                }
                else
                {
                    // When the Signal2DutType navigation is not loaded, a short-lived context
                    // looks up the signal by SignalId. The using block disposes that context right
                    // after the lookup.
                    using (var config = new Model.EF.LttConfigModel())
                    {
                        var sig = config.Signals.Find(error.GlobalError.Limit.SignalId);
                        if (sig != null)
                        {
                            SignalName = sig.Name;
                            SignalDescription = sig.Description;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A suppressed raise does not update the timestamp, so the cooldown always counts from the
        /// last raise that got through. The timestamp is set even when no handler is attached. Off
        /// the UI thread the handler is queued with BeginInvoke and runs later; on it, or without
        /// an Application, it runs synchronously.
        /// </summary>
        protected void RaiseErrorCounterChangedToOne()
        {
            if (DateTime.Now - lastErrorCounterChangedToOne < ERROR_COUNTER_CHANGED_COOLDOWN) return;

            var handler = ErrorCounterChangedToOne;
            if (handler != null)
            {
                if (System.Windows.Application.Current != null &&
                        !System.Windows.Application.Current.Dispatcher.CheckAccess())
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(handler, System.Windows.Threading.DispatcherPriority.Normal, this, EventArgs.Empty);
                else
                    handler(this, EventArgs.Empty);
            }

            lastErrorCounterChangedToOne = DateTime.Now;
        }

        /// <summary>
        /// Same cooldown and dispatching as RaiseErrorCounterChangedToOne, but with its own
        /// timestamp, so each event is throttled on its own.
        /// </summary>
        protected void RaiseErrorCounterChanged()
        {
            if (DateTime.Now - lastErrorCounterChanged < ERROR_COUNTER_CHANGED_COOLDOWN) return;

            var handler = ErrorCounterChanged;
            if (handler != null)
            {
                if (System.Windows.Application.Current != null &&
                        !System.Windows.Application.Current.Dispatcher.CheckAccess())
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(handler, System.Windows.Threading.DispatcherPriority.Normal, this, EventArgs.Empty);
                else
                    handler(this, EventArgs.Empty);
            }

            lastErrorCounterChanged = DateTime.Now;
        }
    }

    /// <summary>
    /// One per DUT type in the limit configuration dialog. It holds the signal view models and a
    /// filtered view of them.
    /// </summary>
    public class LimitsPerDutType : ViewModels.Base.DialogViewModelBase
    {
        private ObservableCollection<SignalViewModel> signals;
        private string errorNumberFilter;
        private string signalNameFilter;

        public Model.EF.DutType DutType { get; private set; }

        public ObservableCollection<SignalViewModel> Signals
        {
            get => signals;
            private set { if (signals != value) { signals = value; OnPropertyChanged(); } }
        }

        public ICollectionView SignalsView { get; private set; }

        public LimitsPerDutType(Model.EF.DutType dutType, Model.EF.LttConfigModel model, Dialogs.LimitConfigViewModel limitConfigViewModel)
        {
            Signals = new ObservableCollection<SignalViewModel>();

            DutType = dutType;
            // External signals and names starting with "SYS-" are left out. The rest are sorted by
            // name with Common.NaturalSortComparer.
            var signalsSort = dutType.Signal2DutType.Where(x => x.Signal.External==false).Where(x => x.Signal.Name.StartsWith("SYS-") == false).OrderBy(x => x.Signal.Name, new Common.NaturalSortComparer(true));
            Signals = new ObservableCollection<SignalViewModel>(signalsSort.Select(x => new SignalViewModel(x, model, limitConfigViewModel)));

            // GetDefaultView returns the one shared view of this collection, so the Filter applies
            // to every binding that uses it.
            SignalsView = CollectionViewSource.GetDefaultView(Signals);
            SignalsView.Filter = new Predicate<object>(ApplySignalsDataFilter);
        }

        /// <summary>
        /// The filters are lowercased and stored for ApplySignalsDataFilter. Each signal's limits
        /// are filtered before Refresh, because the signal filter counts the limits left visible.
        /// </summary>
        public void FilterData(string errorNumber, string signalName)
        {
            errorNumberFilter = errorNumber?.ToLower();
            signalNameFilter = signalName?.ToLower();

            foreach (var signal in Signals)
            {
                signal.FilterLimitData(errorNumber);
            }
            SignalsView.Refresh();
        }

        private bool ApplySignalsDataFilter(object item)
        {
            var signal = item as SignalViewModel;
            string signalNameTmp = signal.Name.ToLower();
            // With an error-number filter active, a signal whose limit view has no visible limit
            // left is hidden. Enumerating a ListCollectionView yields only the items that pass its
            // filter.
            if (!string.IsNullOrEmpty(errorNumberFilter) && (signal.LimitsView as ListCollectionView).OfType<LimitViewModel>().Count() == 0)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(signalNameFilter))
            {
                // Same wildcard rule as FilterDutError, except that '@' is not in the character
                // class. The match is unanchored, and a filter without '*' is a prefix test.
                if (signalNameFilter.Contains("*"))
                {
                    string matchTmp = signalNameFilter.Replace("*", "([A-Za-z0-9_-]*)");
                    var matchRes = System.Text.RegularExpressions.Regex.Match(signalNameTmp, matchTmp);
                    if (!matchRes.Success)
                    {
                        return false;
                    }
                    else return true;
                }
                else
                {
                    return signalNameTmp.StartsWith(signalNameFilter);
                }

            }
            return true;
        }

        /// <summary>
        /// Signals are paired by Signal equality. Source signals with no counterpart here are
        /// skipped, and the overwrite decision is passed to SignalViewModel.CopyFrom.
        /// </summary>
        public void CopyFrom(LimitsPerDutType src, bool overwriteExisting = false)
        {
            foreach (var signal in src.Signals)
            {
                var tgtSignal = Signals.FirstOrDefault(x => x.Signal.Equals(signal.Signal));
                if (tgtSignal != null)
                    tgtSignal.CopyFrom(signal, overwriteExisting);
            }
        }
    }

    /// <summary>
    /// Editable wrapper of one Limit. Setting ErrorNumber or Name validates the value, stores a
    /// message for IDataErrorInfo, and updates the dialog's ApplyCommand.
    /// </summary>
    public class LimitViewModel : ViewModels.Base.PropertyChangedBase, IDataErrorInfo
    {
        /// <summary>
        /// Only read when non-null, by ErrorNumberAlreadyExists to check limits stored in this
        /// context.
        /// </summary>
        public Model.EF.LttConfigModel Model;
        
        #region Model

        public int DutTypeId
        {
            get => Limit.DutTypeId;
            set { if (Limit.DutTypeId != value) { Limit.DutTypeId = value; } }
        }

        public int SignalId
        {
            get => Limit.SignalId;
            set { if (Limit.SignalId != value) { Limit.SignalId = value; } }
        }

        public int LimitId
        {
            get => Limit.LimitId;
            set { if (Limit.LimitId != value) { Limit.LimitId = value; } }
        }

        /// <summary>
        /// Validation runs before parsing, so text that is not a number still sets the error
        /// message. It then returns early, and the getter keeps showing the old number. A parsed
        /// number is copied to every DutError of the limit's GlobalError to keep them consistent.
        /// No PropertyChanged is raised.
        /// </summary>
        public string ErrorNumber
        {
            get => Limit.ErrorNumber.ToString();
            set {

                
                errorNumberValidationStatus = ValidateErrorNumber(value);
                
              
                if (!int.TryParse(value, out int parsedNumber))
                    return;
                Limit.ErrorNumber = parsedNumber;
             
                if (Limit.GlobalError != null)
                    foreach (var err in Limit.GlobalError.DutErrors)
                    {
                        err.ErrorNumber = Limit.ErrorNumber;
                    }
                
            }
        }

        /// <summary>
        /// The name is stored even when validation fails. Only the message and IsValid record the
        /// problem.
        /// </summary>
        public string Name
        {
            get => Limit.Name;
            set
            {

                limitNameValidationStatus = ValidateLimitName(value);
              
                Limit.Name = value;
            }
        }

        /// <summary>
        /// A null value reads as 0. Assigning 0 to a null value stores 0, because the nullable
        /// comparison sees them as different.
        /// </summary>
        public double NumVal1
        {
            get => Limit.NumVal1.GetValueOrDefault();
            set { if (Limit.NumVal1 != value) { Limit.NumVal1 = value; OnPropertyChanged(); } }
        }

        public double NumVal2
        {
            get => Limit.NumVal2.GetValueOrDefault();
            set { if (Limit.NumVal2 != value) { Limit.NumVal2 = value; OnPropertyChanged(); } }
        }

        public string StringVal
        {
            get => Limit.StringVal;
            set { if (Limit.StringVal != value) { Limit.StringVal = value; OnPropertyChanged(); } }
        }

        public string Unit
        {
            get => Limit.Unit;
            set { if (Limit.Unit != value) { Limit.Unit = value; } }
        }

        public string Type
        {
            get => Limit.Type;
            set { if (Limit.Type != value) { Limit.Type = value; } }
        }

        /// <summary>
        /// Fixed choices offered for Type. The Type setter does not check the value against them.
        /// </summary>
        private string[] limitTypes = new string[] { "NUMERIC", "STRING" };
        public string[] LimitTypes
        {
            get { return limitTypes; }
        }

        public Model.EF.Limit Limit { get; private set; }

        #endregion

        #region validitaion
        bool errorNumberIsValid = true;
        bool limitNameIsValid = true;
        string errorNumberValidationStatus = string.Empty;
        string limitNameValidationStatus = string.Empty;


        
        public ViewModels.Dialogs.LimitConfigViewModel LimitConfigViewModel { get; set; }

        public LimitViewModel()
        {
            Limit = new Model.EF.Limit();
        }

        /// <summary>
        /// Validation has not run yet, so both messages are empty and IsValid is true until a
        /// validated setter is used.
        /// </summary>
        public LimitViewModel(Model.EF.Limit limit, ViewModels.Dialogs.LimitConfigViewModel limitConfigViewModel ,Model.EF.LttConfigModel model )
        {
            this.LimitConfigViewModel=limitConfigViewModel;
            Limit = limit;
        }

        /// <summary>
        /// Creates a new Limit with the copied values. LimitId is not copied, so the result is a
        /// separate entity, and validation has not run on it.
        /// </summary>
        public LimitViewModel(LimitViewModel limitVM ,ViewModels.Dialogs.LimitConfigViewModel limitConfigViewModel ,Model.EF.LttConfigModel model)
        {
            this.LimitConfigViewModel = limitConfigViewModel;

            Limit = new Model.EF.Limit()
            {
                DutTypeId = limitVM.DutTypeId,
                SignalId = limitVM.SignalId,
                ErrorNumber = Convert.ToInt32(limitVM.ErrorNumber),
                Name = limitVM.Name,
                NumVal1 = Convert.ToDouble(limitVM.NumVal1),
                NumVal2 = Convert.ToDouble(limitVM.NumVal2),
                StringVal = limitVM.StringVal,
                Unit = limitVM.Unit,
                Type = limitVM.Type
            };

        }
        

        /// <summary>
        /// Reflects only the last validation of each field. A limit that was never edited counts as
        /// valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return limitNameIsValid && errorNumberIsValid;
            }
        }
        #endregion

        #region Name
        /// <summary>
        /// The status always starts empty, so the check reduces to: a duplicate or empty name gives
        /// the "must be unique" message. The flag is set before IsAnyLimitInvalid, so this limit's
        /// new state counts in the scan.
        /// </summary>
        string ValidateLimitName(string name)
        {
            string status = string.Empty;
            limitNameIsValid = !LimitNameAlreadyExists(name);
            if (!limitNameIsValid && string.IsNullOrEmpty(status))
                status = Resources.Resources.TXT_ERROR_TEXT + " " + Resources.Resources.TXT_MUST_BE_UNIQUE;

            LimitConfigViewModel.ApplyCommand.IsEnabled = !IsAnyLimitInvalid();

            return status;
        }

        #endregion

        #region Error Number
        /// <summary>
        /// Three checks run in order. IsValid becomes the AND of all three, but only the first
        /// failure's message is kept. Example: "abc" fails to parse, leaves num at 0 and gives
        /// "must be number"; the range check also fails but does not replace the message.
        /// Duplicates are compared as strings, so "007" does not collide with an existing 7.
        /// </summary>
        string ValidateErrorNumber(string number)
          {
            int num = 0;
            string status = string.Empty;

            errorNumberIsValid = true;

            errorNumberIsValid &= IsInt(number, out num);
            if (!errorNumberIsValid && string.IsNullOrEmpty(status))
                status = Resources.Resources.TXT_ERROR_NUMBER + " " + Resources.Resources.TXT_MUST_BE_NUMBER;

            errorNumberIsValid &= num > MainViewModel.SYSTEM_ERROR_RANGE;
            if (!errorNumberIsValid && string.IsNullOrEmpty(status))
                status = string.Format(Resources.Resources.TXT_ERROR_NUMBER + " " + Resources.Resources.TXT_MUST_BE_GT_THAN, MainViewModel.SYSTEM_ERROR_RANGE);


            errorNumberIsValid &= !ErrorNumberAlreadyExists(number);
            if (!errorNumberIsValid && string.IsNullOrEmpty(status))
                status = Resources.Resources.TXT_ERROR_NUMBER + " " + Resources.Resources.TXT_MUST_BE_UNIQUE;


            LimitConfigViewModel.ApplyCommand.IsEnabled = !IsAnyLimitInvalid();

            return status;
        }

        /// <summary>
        /// Scans every limit of every DUT type in the dialog and stops at the first invalid one.
        /// Each keystroke on ErrorNumber or Name therefore walks the whole configuration.
        /// </summary>
        private bool IsAnyLimitInvalid()
        {
            foreach (var dutType in this.LimitConfigViewModel.LimitsPerDutType)
            {
                foreach (var signal in dutType.Signals)
                {
                    foreach (var limit in signal.Limits)
                    {
                        if (!limit.IsValid)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// First checks the in-memory limits of all signals of this DUT type, then, if Model is
        /// set, the stored limits of the same DUT type. Both compare decimal strings. The in-memory
        /// set includes this limit with the number it holds before the new value is stored.
        /// </summary>
        bool ErrorNumberAlreadyExists(string num)
        {
            if (LimitConfigViewModel != null)
            {
                var dutType = LimitConfigViewModel.LimitsPerDutType.FirstOrDefault(x => x.DutType.DutTypeId == DutTypeId);
                if (dutType != null)
                {
                    HashSet<string> d = new HashSet<string>(dutType.Signals.SelectMany(x => x.Limits.Select(y => y.ErrorNumber)));

                    if (d.Contains(num))
                        return true;
                }
            }

            if (Model != null)
            {
                if (Model.Limits.Where(x => x.DutTypeId == DutTypeId).Where(x => x.ErrorNumber.ToString().Equals(num)).FirstOrDefault() != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// An empty name counts as existing, which makes it invalid. Uniqueness is only checked
        /// within the same signal. Without the dialog or a matching DUT type, every name counts as
        /// existing.
        /// </summary>
        bool LimitNameAlreadyExists(string name)
        {
            if (string.IsNullOrEmpty(name))
                return true;

            if (LimitConfigViewModel != null)
            {
                var dutType = LimitConfigViewModel.LimitsPerDutType.FirstOrDefault(x => x.DutType.DutTypeId == DutTypeId);
                if (dutType != null)
                {
                    HashSet<string> d = new HashSet<string>(dutType.Signals.FirstOrDefault(x => x.SignalId == SignalId).Limits.Select(x => x.Name));
                    return d.Contains(name);
                }
            }

            return true;
        }

        bool IsInt(string s, out int value)
        {
            return int.TryParse(s, out value);
        }
        #endregion
        /// <summary>
        /// True when any value occurs more than once, judged by the element type's default
        /// equality.
        /// </summary>
        private bool HasDuplicates<T>(IEnumerable<T> collection) =>
        collection.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList().Count() > 0;


        #region IDataErrorInfo
        /// <summary>
        /// Builds a comma-separated list by querying the indexer for every property found by
        /// TypeDescriptor. Only ErrorNumber and Name can return a message, and the result is null
        /// when there is none.
        /// </summary>
        public string Error
        {
            get
            {
                var sb = new System.Text.StringBuilder();
                var properties = TypeDescriptor.GetProperties(this);
                foreach (PropertyDescriptor property in properties)
                {
                    string columnError = this[property.Name];
                    if (columnError != string.Empty)
                        sb.Append((sb.Length != 0 ? ", " : "") + columnError);
                }

                if (sb.Length != 0)
                    return sb.ToString();

                return null;
            }
        }

        /// <summary>
        /// Returns the message stored by the last set of that property. Nothing is validated again
        /// here, and any other column reports no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(ErrorNumber))
                {
                    return errorNumberValidationStatus;
                }
                else if (columnName == nameof(Name))
                {
                    return limitNameValidationStatus;
                }
                return string.Empty;
            }
        }
        #endregion

    }


}
