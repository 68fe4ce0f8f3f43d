/*
 * Error settings for one Limit, referenced by every DutError in DutErrors; the constructor creates
 * that collection empty so it is never null.
 */
namespace RENDANOR.LTT.Model.EF
{
    using System.Collections.ObjectModel;

    public class GlobalError
    {
        public GlobalError()
        {
            DutErrors = new ObservableCollection<DutError>();
        }

        public int LimitId { get; set; }

        public bool ErrorEnabled { get; set; }

        public int ErrorMaxCount { get; set; }

        public virtual ObservableCollection<DutError> DutErrors { get; set; }

        public virtual Limit Limit { get; set; }
    }
}
