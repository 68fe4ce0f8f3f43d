/*
 * Holds a device under test: foreign-key ids, navigation properties to its type, group and
 * station, and its observable test orders. Equality uses DutId once it is nonzero and object
 * identity before that.
 */
namespace RENDANOR.LTT.Model.EF
{
    using System;
    using System.Collections.ObjectModel;

    public class DUT
    {
        public DUT()
        {
            // Starting with an empty collection keeps TestOrders non-null on new instances before
            // anything is loaded.
            TestOrders = new ObservableCollection<TestOrder>();
        }

        public int DutId { get; set; }

        public string Name { get; set; }

        public Nullable<int> DutTypeId { get; set; }

        public Nullable<int> TestGroupId { get; set; }

        public Nullable<int> TestStationIndex { get; set; }

        public virtual DutType DutType { get; set; }

        public virtual TestGroup TestGroup { get; set; }

        public virtual TestStation TestStation { get; set; }

        public virtual ObservableCollection<TestOrder> TestOrders { get; set; }

        /// <summary>
        /// Copies name, type and station but not DutId, TestGroupId or TestGroup, so the copy has
        /// DutId 0 and compares by reference; each order is duplicated rather than shared.
        /// </summary>
        public DUT(DUT dut)
        {
            Name = dut.Name;

            DutTypeId = dut.DutTypeId;
            DutType = dut.DutType;

            TestStationIndex = dut.TestStationIndex;
            TestStation = dut.TestStation;

            TestOrders = new ObservableCollection<TestOrder>();

            foreach (var i in dut.TestOrders)
            {
                TestOrders.Add(new TestOrder(i, false));
            }
        }

        public override bool Equals(object obj)
        {
            var x = obj as DUT;

                if (x == null)
                {
                    return false;
                }
                else
                {
                    // A DutId of 0 means the entity has no id yet, so two such DUTs are equal only
                    // when they are the same object.
                    if (this.DutId != 0)
                    {
                        return this.DutId == x.DutId;
                    }
                    else
                    {
                        return base.Equals(obj);
                    }
                }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool IsEmptyDut 
        {
            // Name must be non-null here, since Equals is called on it.
            get
            {
                return Name.Equals(LttConfigModel.NoValueString);
            }
        }
    }
}
