/*
 * Captures a snapshot of a test station's current order and its DUT, DUT type and test group IDs.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.TestStation;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig
{

    class UnsavedChanges
    {
        public TestOrder CurrentOrder { get; private set; }
        public int CurrentDutId { get; private set; }
        public int CurrentDutTypeId { get; private set; }
        public int CurrentGroupId { get; private set; }

        public UnsavedChanges(TestStationViewModel station)
        {
            CurrentOrder = station.ActiveTestOrder;
            // DUT is read without a null check, so the station must have one. A missing type or
            // group is recorded as -1.
            CurrentDutId = station.DUT.DutId;
            CurrentDutTypeId = station.DutType == null ? -1 : station.DutType.DutTypeId;
            CurrentGroupId = station.TestGroup == null ? -1 : station.TestGroup.TestGroupId;
        }
    }
}
