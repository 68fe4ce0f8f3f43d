/*
 * Lists products that have action-log folders, loads every CSV log of the chosen product into Data
 * and shows it through a filtered default collection view. Choosing a directory runs LoadData,
 * which clears the action filter, rebuilds Data and the distinct action list, sets the date range
 * to the span of the loaded entries and then calls RefreshData. RefreshData attaches DataFilter to
 * the view of the current Data and raises change notifications. The action filter setter and the
 * apply command also call it, so edits to the date strings take effect only when that command
 * runs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class ActionLogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// One parsed CSV row: Date is used for the range filter and Action for the action filter,
        /// while the other fields are shown as read.
        /// </summary>
        public class ActionLogEntry
        {
            public DateTime Date { get; set; }
            public string Time { get; set; }
            public string Action { get; set; }
            public string OldValue { get; set; }
            public string NewValue { get; set; }

        }

        private string selectedDirectory;
        private string actionFilterSelectedValue;

        /// <summary>
        /// Inclusive bounds for DataFilter. LoadData sets them to the earliest and latest entry
        /// dates, and the date string setters change them without refreshing the view.
        /// </summary>
        private DateTime FromDate { get; set; }
        private DateTime ToDate { get; set; }

        private UiCommand applyDateFilterCommand;

        public ObservableCollection<string> Directories { get; set; }

        public string SelectedDirectory
        {
            get => selectedDirectory;
            set
            {
                // Setting the same product again does not reload the files.
                if (selectedDirectory != value)
                {
                    selectedDirectory = value;
                    LoadData();
                }

            }
        }

        public ObservableCollection<string> ActionFilterValues { get; set; }
        public string ActionFilterSelectedValue
        {
            get => actionFilterSelectedValue;
            set
            {
                if(actionFilterSelectedValue != value)
                {
                    actionFilterSelectedValue = value;
                    RefreshData();
                }
            }
        }



        public ObservableCollection<ActionLogEntry> Data { get; set; }


        /// <summary>
        /// The default view of the current Data. RefreshData fetches it again because LoadData
        /// replaces Data with a new collection whose view has no filter yet.
        /// </summary>
        ICollectionView DataListView { get; set; }

        public string FromDateString
        {
            get
            {
                return FromDate.ToString("dd.MM.yy");
            }

            // ParseExact with the invariant culture accepts only the dd.MM.yy form and throws
            // FormatException on any other text. The new bound is used only after the next
            // RefreshData.
            set
            {
                FromDate = DateTime.ParseExact(value, "dd.MM.yy", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public string ToDateString
        {
            get
            {
                return ToDate.ToString("dd.MM.yy");
            }

            set
            {
                ToDate = DateTime.ParseExact(value, "dd.MM.yy", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ActionLogViewModel() 
        {
            this.DisplayName = Resources.Resources.TXT_ACTION_LOG;

            this.Directories = new ObservableCollection<string>();
            foreach (String dir in Directory.GetDirectories(GlobalConfig.MainConfig.Paths.ActionLogsBasePath))
            {
                var subdir = new DirectoryInfo(dir).Name;
                // Folders are expected to be named "<product> (Action logs)"; a folder without
                // this suffix is skipped.
                var position = subdir.LastIndexOf(" (Action logs)");
                if (position < 0) continue;
                // The product name is the text before the last occurrence of the marker. A folder
                // is listed only if it holds at least one .csv file, which matches what LoadData
                // reads.
                var productName = subdir.Substring(0, position);
                var info = new DirectoryInfo(dir);
                var fileCount = info.GetFiles("*.csv").Count();
                if (fileCount > 0)
                {
                    Directories.Add(productName);
                }
            }

            this.ActionFilterValues = new ObservableCollection<string>();


            this.Data = new ObservableCollection<ActionLogEntry>();

        }

      

        private void RefreshData()
        {
            if (Data != null)
            {
                // GetDefaultView returns the view that bound controls share, so assigning Filter
                // here filters the displayed rows and re-evaluates every entry.
                DataListView = CollectionViewSource.GetDefaultView(this.Data);
                DataListView.Filter = DataFilter;
                
            }

            OnPropertyChanged(nameof(FromDateString));
            OnPropertyChanged(nameof(ToDateString));

            OnPropertyChanged(nameof(Data));

            OnPropertyChanged(nameof(ActionFilterValues));
        }

        private bool DataFilter(object item)
        {
            var dataItem = item as ActionLogEntry;

            // Both bounds are inclusive, so an entry dated exactly ToDate is kept.
            if (dataItem.Date < FromDate || dataItem.Date > ToDate) return false;

            if (ActionFilterSelectedValue == null) return true;

            // This is a case-sensitive substring match, so the filter value "Set" also keeps an
            // action such as "Reset value".
            if (dataItem.Action.Contains(ActionFilterSelectedValue)) return true;

            return false;
        }


        private void LoadData()
        {
            // Going through the property runs RefreshData, against the old Data, when a filter was
            // set. The explicit notification covers the case where the filter was already null.
            ActionFilterSelectedValue = null;
            OnPropertyChanged(nameof(ActionFilterSelectedValue));
           
            this.ActionFilterValues = new ObservableCollection<string>();

            this.Data = new ObservableCollection<ActionLogEntry>();

            // The parts are joined by plain concatenation, so the configured base path needs its
            // trailing separator to form the folder name the constructor found.
            string path = GlobalConfig.MainConfig.Paths.ActionLogsBasePath + SelectedDirectory + " (Action logs)";

            if (!Directory.Exists(path)) return;

            var info = new DirectoryInfo(path);

            foreach (var file in info.GetFiles("*.csv"))
            {
                // FileShare.ReadWrite lets a log be opened while another process still has it open
                // for writing.
                using (FileStream fs = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs))
                {
                    //Date;Time;Action;Old;New;
                    while (!sr.EndOfStream)
                    {
                        var line = sr.ReadLine();
                        var values = line.Split(';');
                        // A line whose first field is "Date" is a header line and is skipped.
                        // Every other line must have at least five fields, indexed 0 to 4.
                        if(values[0] != "Date")
                        {
                            var row = new ActionLogEntry { Date = Utils.ParseDateOrTime(values[0]), Time = values[1], Action = values[2], OldValue = values[3], NewValue = values[4] };

                            this.Data.Add(row);

                            // Keeps ActionFilterValues distinct, in order of first appearance
                            // across the files.
                            if (!ActionFilterValues.Any(x => x.ToString() == row.Action))
                            {
                                this.ActionFilterValues.Add(row.Action);
                            }
                        }
                    }
                }
            }

            // With no entries the previous bounds stay, and on first load those are
            // DateTime.MinValue.
            if (Data.Count > 0)
            {
                ToDate = Data.Max(x => x.Date);
                FromDate = Data.Min(x => x.Date);
            }

            RefreshData();
        }

        // Commands
        public UiCommand ApplyDateFilterCommand
        {
            get
            {
                if (applyDateFilterCommand == null)
                {
                    // Created on first access and reused afterwards.
                    applyDateFilterCommand = new UiCommand(Resources.Resources.TXT_FILTER,
                                          Resources.Resources.TXT_FILTER,
                                          new DelegateCommand(param =>
                                          {
                                              RefreshData();
                                          }), 1073741823);
                }

                return applyDateFilterCommand;
            }
        }

    }
}
