using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDANOR.LTT.Model.EF
{
    /// <summary>
    /// A test order runs one DUT; it holds runtime counters, timestamps and the identifying names
    /// of the order.
    /// </summary>
    public class TestOrder
    {
        public TestOrder()
        {
            DutErrors = new ObservableCollection<DutError>();
        }

        /// <summary>
        /// The copy constructor starts DutErrors as an empty collection; errors are not copied.
        /// </summary>
        public TestOrder(TestOrder src, bool withDUT = false) : this()
        {
            Copy(src, withDUT);
        }

        public int OrderId { get; set; }
        public int DutId { get; set; }
        public string TestOrderName { get; set; }
        public string QualificationName { get; set; }
        public string CableId { get; set; }
        public string TempChamberId { get; set; }
        public string VibrationAxis { get; set; }
        public long CurrentRuntime { get; set; }
        public long ElectricalRuntime { get; set; }
        public long Cycles { get; set; }
        public DateTime? LastTempErrReset { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? LastStart { get; set; }
        public DateTime? LastStop { get; set; }
        public bool Active { get; set; }
        
        public virtual DUT DUT { get; set; }

        public virtual ObservableCollection<DutError> DutErrors { get; set; }

        /// <summary>
        /// Will verify if the test oder is valid and set the TestOrder.Active property accordingly.
        /// TestOrders that fail the IsValid test will be set to Active = false.
        /// </summary>
        /// <returns></returns>
        public bool CheckValidAndSetActive()
        {
            Active = IsValid;
            return Active;
        }

        /// <summary>
        /// Copy members from the src test order
        /// </summary>
        /// <param name="src"></param>
        /// <param name="withDUT">If true; Copy (deep) the DUT from the source order to this</param>
        public void Copy(TestOrder src, bool withDUT = false)
        {
            // Only identifying fields are copied; runtimes, counters, timestamps, Active and
            // OrderId are left unchanged.
            DutId = src.DutId;
            DUT = src.DUT;
            TestOrderName = src.TestOrderName;
            QualificationName = src.QualificationName;
            CableId = src.CableId;
            TempChamberId = src.TempChamberId;
            VibrationAxis = src.VibrationAxis;
            // With withDUT the shared DUT reference set above is replaced by a new DUT built from
            // the source.
            if (withDUT)
                DUT = new DUT(src.DUT);
        }

        /// <summary>
        /// Put test order in Config mode, in which it accepts empty strings and equals string.Empty if they are null.
        /// </summary>
        public void EnterConfigMode()
        {
            // Null or empty values become LttConfigModel.NoValueString so the fields can be shown
            // as placeholders while being edited.
            if (string.IsNullOrEmpty(TestOrderName)) TestOrderName = LttConfigModel.NoValueString;
            if (string.IsNullOrEmpty(QualificationName)) QualificationName = LttConfigModel.NoValueString;
            if (string.IsNullOrEmpty(CableId)) CableId = LttConfigModel.NoValueString;
            if (string.IsNullOrEmpty(TempChamberId)) TempChamberId = LttConfigModel.NoValueString;
            if (string.IsNullOrEmpty(VibrationAxis)) VibrationAxis = LttConfigModel.NoValueString;
            IsInConfigMode = true;
        }

        /// <summary>
        /// Compares TestOrderName, QualificationName and DUT only; CableId, TempChamberId and
        /// VibrationAxis are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherTestOrder = obj as TestOrder;

            if (otherTestOrder == null) return base.Equals(obj);
            
            // Both orders' modes are saved because leaving config mode changes the strings, and
            // they are restored afterwards.
            var wasInConfigMode = IsInConfigMode;
            var otherWasInConfigMode = otherTestOrder.IsInConfigMode;

            // Leave config mode to make sure that we treat two test orders the same way
            LeaveConfigMode();
            // LeaveConfigMode turns null into string.Empty, so the Equals calls below cannot hit a
            // null name.
            otherTestOrder.LeaveConfigMode();

            var res = TestOrderName.Equals(otherTestOrder.TestOrderName)
                && QualificationName.Equals(otherTestOrder.QualificationName)
                && Equals(DUT, otherTestOrder.DUT);

            // Restore Config mode
            if (wasInConfigMode) EnterConfigMode();
            if (otherWasInConfigMode) otherTestOrder.EnterConfigMode();

            return res;
        }

        /// <summary>
        /// Uses DutId, CableId and VibrationAxis, which Equals does not compare, so two orders that
        /// are equal can give different hashes.
        /// </summary>
        public override int GetHashCode()
        {
            // calculate hash according to algorithm suggested at
            // http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-overriding-gethashcode
            unchecked // Overflows are intentional
            {
                // FNV style hash: start from 2166136261, then for each field multiply by 16777619
                // and XOR its hash.
                var hash = (int)2166136261;
                hash = hash * 16777619 ^ DutId.GetHashCode();
                hash = hash * 16777619 ^ (TestOrderName != null ? TestOrderName : string.Empty).GetHashCode();
                hash = hash * 16777619 ^ (QualificationName != null ? QualificationName : string.Empty).GetHashCode();
                hash = hash * 16777619 ^ (CableId != null ? CableId : string.Empty).GetHashCode();
                return hash * 16777619 ^ (VibrationAxis != null ? VibrationAxis : string.Empty).GetHashCode();
            }
        }

        /// <summary>
        /// Leave Config mode. In config mode empty string equals string.Empty.
        /// </summary>
        public void LeaveConfigMode()
        {
            // Both null and the placeholder become string.Empty, so an order outside config mode
            // has no null text fields.
            if(TestOrderName == null || TestOrderName.Equals(LttConfigModel.NoValueString)) TestOrderName = string.Empty;
            if(QualificationName == null || QualificationName.Equals(LttConfigModel.NoValueString)) QualificationName = string.Empty;
            if (CableId == null || CableId.Equals(LttConfigModel.NoValueString)) CableId = string.Empty;
            if (TempChamberId == null || TempChamberId.Equals(LttConfigModel.NoValueString)) TempChamberId = string.Empty;
            if (VibrationAxis == null || VibrationAxis.Equals(LttConfigModel.NoValueString)) VibrationAxis = string.Empty;
            IsInConfigMode = false;
        }

        /// <summary>
        /// Test orders that are in Config mode represents empty values with LttConfigModel.NoValueString
        /// </summary>
        public bool IsInConfigMode
        {
            // Set only by EnterConfigMode and LeaveConfigMode.
            get;
            private set;
        }

        /// <summary>
        /// True if test order is valid i.e. it has a test order name, a dut type, a dut name and a test group name.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // The placeholder counts as missing, so an order in config mode with empty fields
                // is still invalid.
                if (DUT != null
                    && !string.IsNullOrEmpty(DUT.Name)
                    && DUT.Name.Equals(LttConfigModel.NoValueString) == false
                    && DUT.DutType != null
                    && !string.IsNullOrEmpty(DUT.DutType.Name)
                    && DUT.DutType.Name.Equals(LttConfigModel.NoValueString) == false
                    && DUT.TestGroup != null
                    && !string.IsNullOrEmpty(DUT.TestGroup.Name)
                    && DUT.TestGroup.Name.Equals(LttConfigModel.NoValueString) == false
                    && !string.IsNullOrEmpty(TestOrderName)
                    && TestOrderName.Equals(LttConfigModel.NoValueString) == false
                    )
                {
                    return true;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// TestOrderId here names an order field; there is no such property on TestOrder.
    /// </summary>
    public enum TestOrderProperty
    {
        TestOrderId,
        QualificationName,
        DUT,
        CableId,
        TempChamberId,
        VibrationAxis
    }
}
