/*
 * Backs the delete-test-data dialog with three checkboxes whose values are stored directly in one
 * DeleteOptions object. A caller that reads Selection after the dialog therefore sees the user's
 * choices. Every option starts checked.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig.GenericList
{    
    public class DeleteTestDataViewModel : DialogViewModelBase
    {
        public bool DeleteHistoryFiles
        {
            get
            {
                return Selection.DeleteHistoryFiles;
            }
            set 
            {
                Selection.DeleteHistoryFiles = value;
            } 
        }

        public bool DeleteCSVFiles
        {
            get
            {
                return Selection.DeleteCSVFiles;
            }
            set
            {
                Selection.DeleteCSVFiles = value;
            }
        }

        public bool DeleteDBEntries
        {
            get
            {
                return Selection.DeleteDBEntries;
            }
            set
            {
                Selection.DeleteDBEntries = value;
            }
        }

        /// <summary>
        /// Set only in the constructor, so the three properties above always forward to the same
        /// object.
        /// </summary>
        public DeleteOptions Selection { get; private set; }

        public DeleteTestDataViewModel()
        {
            Selection = new DeleteOptions
            {
                DeleteCSVFiles = true,
                DeleteDBEntries = true,
                DeleteHistoryFiles = true
            };
        }        
    }

    /// <summary>
    /// Holds the three choices, one for each kind of stored test data.
    /// </summary>
    public class DeleteOptions
    {
        public bool DeleteHistoryFiles { get; set; }
        public bool DeleteCSVFiles { get; set; }
        public bool DeleteDBEntries { get; set; }
    }
}
