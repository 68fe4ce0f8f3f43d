/*
 * Wraps one limit entity as a selectable item, deriving its error number and a readable error text
 * once at construction.
 */
using RENDANOR.Common;
using RENDANOR.LTT.ViewModels.Advanced;

namespace RENDANOR.LTT.ViewModels.Simple
{
    public class SimpleLimitViewModel : SelectableItem
    {
        public SimpleLimitViewModel(RENDANOR.LTT.Model.EF.Limit limit)
        {
            // Limit is assigned first because the next two lines read through the property.
            // Limit.Signal2DutType.Signal must be non-null, or a NullReferenceException is thrown.
            this.Limit = limit;
            ErrorText = DutErrorViewModel.GetErrorText(Limit.ErrorNumber, Limit.Signal2DutType.Signal.Name, Limit.Name);          
            ErrorNumber = Limit.ErrorNumber;
        }
        public int ErrorNumber { get; set; }

        public string ErrorText { get; set; }

        public RENDANOR.LTT.Model.EF.Limit Limit { get; set; }
    }
}
