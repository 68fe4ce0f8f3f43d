/*
 * Holds limit view models in an observable collection, filled from any sequence, that reports
 * added and removed items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RENDANOR.LTT.ViewModels.Advanced
{
    public class LimitViewModelCollection : ObservableCollection<LimitViewModel>
    {
        public LimitViewModelCollection(IEnumerable<LimitViewModel> collection) : base(collection)
        {

        }
    }
}
