/*
 * Describes a kind of device that owns its DUTs, parameters and signal mappings; the constructor
 * creates these collections empty so they are never null on new instances.
 */
namespace RENDANOR.LTT.Model.EF
{
    using System.Collections.ObjectModel;

    public class DutType
    {
        public DutType()
        {
            DUTs = new ObservableCollection<DUT>();
            DutTypeParameters = new ObservableCollection<DutTypeParameter>();
            Signal2DutType = new ObservableCollection<Signal2DutType>();
        }

        public int DutTypeId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public virtual ObservableCollection<DUT> DUTs { get; set; }

        public virtual ObservableCollection<DutTypeParameter> DutTypeParameters { get; set; }

        public virtual ObservableCollection<Signal2DutType> Signal2DutType { get; set; }

        public override bool Equals(object obj)
        {
            var x = obj as DutType;

            // Only a nonzero DutTypeId counts as identity; a null or non-DutType argument, or an
            // id of 0, falls back to reference equality, so two new DutTypes with id 0 differ
            // unless they are one object.
            if (x != null && this.DutTypeId != 0)
            {
                return this.DutTypeId == x.DutTypeId;
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
