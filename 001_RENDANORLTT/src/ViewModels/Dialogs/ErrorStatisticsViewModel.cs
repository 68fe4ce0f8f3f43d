/*
 * Loads measurement data from a folder of CSV files into a data model, then lets the user pick a
 * test order, one of its DUTs and a date range. ReadInCSV replaces the model and publishes its
 * test containers as TestOrders. Setting SelectedTestOrder queries the model for that container
 * and rebuilds DUTs as decorators. Setting SelectedDUT copies the DUT's dates into MinDate and
 * MaxDate. All of these steps share the model field, so a test order can only be selected after a
 * folder has been read.
 */
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.MesDat;
using RENDANOR.LTT.MesDat.ObjectModel;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public partial class ErrorStatisticsViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Stays null until ReadInCSV runs; each read disposes the previous instance before
        /// replacing it.
        /// </summary>
        private IMesDatModel model = null;


        #region properties
        /// <summary>
        /// These auto-properties raise no change notification, so the code that assigns them calls
        /// OnPropertyChanged itself.
        /// </summary>
        public IList<TestContainer> TestOrders { get; set; }
        public IList<DutContainerDecorator> DUTs { get; set; }

        private TestContainer selectedTestOrder;
        public TestContainer SelectedTestOrder
        {
            get
            {
                return selectedTestOrder;
            }
            set
            {
                // The field is stored before the null check, so a null clears the selection but
                // DUTs keeps its previous list.
                selectedTestOrder = value;
                // Clearing the selection leaves nothing to load.
                if (selectedTestOrder == null)
                    return;
                DialogService.SetBusyState();
                // Runs on the model for the chosen container before the DUT list is built; its
                // return value is not kept.
                model.GetFirstAndLastDateOfMeasurements(selectedTestOrder.ContainerSpec);
                // Each container DUT gets a new decorator, so any earlier DUT list and its items
                // are replaced, not updated.
                DUTs = selectedTestOrder.Duts.Select(x => new DutContainerDecorator(x)).ToList();
                OnPropertyChanged("DUTs");
            }
        }

        private DutContainerDecorator selectedDUT;
        public DutContainerDecorator SelectedDUT
        {
            get
            {
                return selectedDUT;
            }
            set
            {
                // No change notification is raised for SelectedDUT, and a null value leaves
                // MinDate and MaxDate at their last values.
                selectedDUT = value;
                if (value != null)
                {
                    // The dates are copied, so later edits to MinDate or MaxDate do not change the
                    // DUT; a decorator without a container yields DateTime.MinValue and
                    // DateTime.MaxValue.
                    MinDate = selectedDUT.MinDate;
                    MaxDate = selectedDUT.MaxDate;
                }
            }
        }


        private DateTime minDate;
        public DateTime MinDate
        {
            get
            {
                return minDate;
            }
            set
            {
                SetProperty(ref minDate, value);
            }
        }

        private DateTime maxDate;
        public DateTime MaxDate
        {
            get
            {
                return maxDate;
            }
            set
            {
                SetProperty(ref maxDate, value);
            }
        }

        /// <summary>
        /// Default upper bound of 50 until the user changes it.
        /// </summary>
        private int maxNumMeas = 50;
        public int MaxNumMeas
        {
            get
            {
                return maxNumMeas;
            }
            set
            {
                // The check tests the incoming value, so only values between 1 and 499 are taken.
                if (value > 0 && value < 500)
                {
                    SetProperty(ref maxNumMeas, value);
                }
                else
                {
                    // Thrown for 0, for negative numbers and for 500 or more, and the stored value
                    // stays unchanged.
                    throw new Exception("numbers > 500 are not supported");
                }

            }
        }


        #endregion

        #region contructor
        public ErrorStatisticsViewModel()
        {
            DisplayName = Resources.Resources.TXT_ERROR_STATISTICS;
        }
        #endregion

        /// <summary>
        /// Wraps a DutContainer for display. Every member copes with a null container: Name and
        /// Type return null, MinDate returns DateTime.MinValue, MaxDate returns DateTime.MaxValue,
        /// and Records returns null.
        /// </summary>
        public class DutContainerDecorator
        {
            DutContainer dutContainer;
            public string Name
            {
                get
                {
                    return dutContainer?.Name;
                }
            }


            public string Type
            {
                get
                {
                    return dutContainer?.Type;
                }
            }


            public DateTime MinDate
            {
                get
                {
                    return dutContainer?.MinDate ?? DateTime.MinValue;
                }
            }

            public DateTime MaxDate
            {
                get
                {
                    return dutContainer?.MaxDate ?? DateTime.MaxValue;
                }
            }

            public IReadOnlyList<MeasurementRecordSet> Records
            {
                get
                {
                    // Joins the Values of every CurrentQuery item into one new read-only list on
                    // each get. For example, two items with 3 and 2 record sets give a list of 5.
                    return dutContainer?.CurrentQuery.SelectMany(x => x.Values).ToList<MeasurementRecordSet>().AsReadOnly();

                }
            }

            public DutContainerDecorator(DutContainer dut)
            {
                dutContainer = dut;
            }

        }

        #region commands

        UiCommand readCSVCommand;
        public UiCommand ReadCSVCommand
        {
            get
            {
                if (readCSVCommand == null)
                {
                    readCSVCommand = new UiCommand("Analyze measuerement data (CSV)", "Analyze measuerement data (CSV)",
                        new DelegateCommand((param) =>
                        {
                            ReadInCSV();
                        }), 1073741823);
                }
                return readCSVCommand;
            }
        }

        void ReadInCSV()
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();

            fbd.Description = "Select folder containing LTT measurement CSV files";

            // The dialog opens at the configured data logs base path.
            fbd.SelectedPath = Config.GlobalConfig.MainConfig.Paths.DataLogsBasePath;

            // Cancelling keeps the current model and TestOrders untouched.
            if (fbd.ShowDialog() == DialogResult.Cancel)
                return;

            string directory = fbd.SelectedPath;
            fbd.Dispose();
            DialogService.SetBusyState();

            // The null-conditional call covers the first read, when no model exists yet.
            model?.Dispose();
            model = new MesDatCsvModel();
            model.Initialize(directory, ModelDirection.Writer);

            // TestOrders refers to the model's own list rather than a copy.
            TestOrders = model.TestContainerList;

            OnPropertyChanged("TestOrders");

        }


        UiCommand readDbCommand;
        public UiCommand ReadDbCommand
        {
            get
            {
                if (readDbCommand == null)
                {
                    readDbCommand = new UiCommand("Analyze measurement data (DB)", "Analyze measurement data (DB)",
                        new DelegateCommand((param) =>
                        {
                            ReadInDB();
                        }), 1073741823);
                }
                return readDbCommand;
            }
        }


        UiCommand generateReportCommand;
        public UiCommand GenerateReportCommand
        {
            get
            {
                if (generateReportCommand == null)
                {
                    generateReportCommand = new UiCommand(Resources.Resources.TXT_START_MSA, Resources.Resources.TXT_START_MSA,
                        new DelegateCommand((param) =>
                        {
                            GenerateReport();
                        }), 1073741823);
                }
                return generateReportCommand;
            }
        }

        private void GenerateReport()
        {

        }

        #endregion

    }

}
