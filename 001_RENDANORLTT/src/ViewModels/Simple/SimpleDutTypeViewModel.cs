/*
 * Wraps one DutType entity as a selectable list item, keeping the entity reachable through a
 * settable property.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Simple
{
    public class SimpleDutTypeViewModel : SelectableItem
    {
        public DutType DutType { get; set; }

        public SimpleDutTypeViewModel(DutType dutType) : base()
        {
            DutType = dutType;
        }
    }
}
