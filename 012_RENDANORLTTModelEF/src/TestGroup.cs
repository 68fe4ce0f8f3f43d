/*
 * Represents a test group with its DUTs, mappings, parameters, power supplies and temperature
 * sensors. TccMask decides which TCC bits an OperationModeMapping shows. Equality is by
 * TestGroupId once that id is nonzero.
 */
using System.Collections.ObjectModel;

namespace RENDANOR.LTT.Model.EF
{
    public class TestGroup
    {
        public TestGroup()
        {
            DUTs = new ObservableCollection<DUT>();
            OperationModeMappings = new ObservableCollection<OperationModeMapping>();
            OperationModeParameters = new ObservableCollection<OperationModeParameter>();
            PowerSupplies = new ObservableCollection<PowerSupply>();
            TempSensors = new ObservableCollection<TempSensor>();
        }

        public int TestGroupId { get; set; }
        public string Name { get; set; }
        public int MaxRuntime { get; set; }
        /// <summary>
        /// Used as the mask in OperationModeMapping.TccBits. For example, 0x0F shows only bits 0 to
        /// 3.
        /// </summary>
        public int TccMask { get; set; }

        public virtual ObservableCollection<DUT> DUTs { get; set; }
        public virtual ObservableCollection<OperationModeMapping> OperationModeMappings { get; set; }
        public virtual ObservableCollection<OperationModeParameter> OperationModeParameters { get; set; }
        public virtual ObservableCollection<PowerSupply> PowerSupplies { get; set; }
        public virtual ObservableCollection<TempSensor> TempSensors { get; set; }

        /// <summary>
        /// A TestGroupId of 0 falls back to reference equality. So two groups with id 0 are equal
        /// only when they are the same instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            var testGroup = obj as TestGroup;
            if (testGroup != null && TestGroupId != 0)
            {
                return TestGroupId == testGroup.TestGroupId;
            }
            else
            {
                return base.Equals(obj);
            }
        }

        /// <summary>
        /// Returns the reference-based hash from object, not a hash of TestGroupId.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
