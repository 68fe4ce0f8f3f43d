/*
 * Represents a named signal, flagged internal or external, and the DUT types it is linked to
 * through Signal2DutType.
 */
namespace RENDANOR.LTT.Model.EF
{
    public class Signal
    {
        public Signal()
        {
            this.Signal2DutType = new System.Collections.ObjectModel.ObservableCollection<Signal2DutType>();
        }

        public int SignalId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool External { get; set; }

        public virtual System.Collections.ObjectModel.ObservableCollection<Signal2DutType> Signal2DutType { get; set; }
    }
}
