using System;
using System.Collections.Generic;
using RENDANOR.LTT.MesDat.ObjectModel;

namespace RENDANOR.LTT.MesDat
{
    /// <summary>
    /// One store of measurement records (database, CSV files, MDF files). A writer is set up with
    /// Initialize and CreateTestContainer, then takes records through WriteMeasurement; a reader
    /// lists what Initialize found through TestContainerList.
    /// </summary>
    public interface IMesDatModel : IDisposable
    {
        /// <summary>
        /// Decimal separator of the numbers in text output, e.g. "," for 1,5.
        /// </summary>
        string DecimalSeparator { get; set; }

        /// <summary>
        /// Separator between the seconds and the milliseconds of a time in text output.
        /// </summary>
        string FractSecondSeparator { get; set; }

        /// <summary>
        /// The test orders in the store, each with its DUTs.
        /// </summary>
        IList<TestContainer> TestContainerList { get; }

        /// <summary>
        /// Opens the store: a folder for file models, a database name for the database model.
        /// </summary>
        void Initialize(string path, ModelDirection direction);

        /// <summary>
        /// Creates the place the records of one DUT go to; with overwrite an existing one is
        /// emptied first, else records are added to it.
        /// </summary>
        void CreateTestContainer(TestContainerSpec spec, bool overwrite);

        void WriteMeasurement(TestContainerSpec spec, MeasurementRecordSet record);

        /// <summary>
        /// Sets MinDate and MaxDate (and loads the records) of the DUTs of the listed test order
        /// that matches the spec's project and test order.
        /// </summary>
        void GetFirstAndLastDateOfMeasurements(TestContainerSpec spec);

        /// <summary>
        /// Writes the records of the selected DUTs of one test order to a zip file in the
        /// destination folder.
        /// </summary>
        void ExportData(string projectID, string testOrderID, List<string> selectedDUTs, string destination);
    }
}
