/*
 * Exposes every DUT type from the model as a list, fetched once when the view model is created.
 */
using System.Collections.Generic;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class DutTypeParameterViewModel : DialogViewModelBase
    {
        public IList<DutType> DutTypes { get; set; }

        public DutTypeParameterViewModel()
        {
            DutTypes = Model.GetAllDutTypes();
        }
    }
}
