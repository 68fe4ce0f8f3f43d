/*
 * Links one signal to one DUT type by their ids and holds the Limits that apply to that pairing.
 */
namespace RENDANOR.LTT.Model.EF
{
    public class Signal2DutType
    {
        public Signal2DutType()
        {
            Limits = new System.Collections.ObjectModel.ObservableCollection<Limit>();
        }

        public int DutTypeId { get; set; }
        public int SignalId { get; set; }

        public virtual DutType DutType { get; set; }
        public virtual System.Collections.ObjectModel.ObservableCollection<Limit> Limits { get; set; }
        public virtual Signal Signal { get; set; }
    }
}
