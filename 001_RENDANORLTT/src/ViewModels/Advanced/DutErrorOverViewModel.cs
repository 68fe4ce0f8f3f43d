/*
 * Combines per-station error view models into one entry. The same list goes to the base
 * constructor and is kept for the indexer, and each station's ErrorCounterChangedToOne event is
 * routed to one handler. That handler re-raises the event from this model only when exactly one
 * station holds a count of one. Cleanup turns ShowTotalErrorCount on for each station and removes
 * the subscriptions made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Advanced {
    public class DutErrorOverViewModel : DutErrorViewModel {
        IList<DutErrorViewModel> errorPerStation;

        public IList<DutErrorViewModel> ErrorPerStation {
            get { return errorPerStation; }
        }

        public DutErrorViewModel this[int stationIdx] {
            get { return ErrorPerStation != null ? ErrorPerStation[stationIdx] : null; }
        }

        public DutErrorOverViewModel(IList<DutErrorViewModel> errorPerStation)
            : base(errorPerStation) {
            this.errorPerStation = errorPerStation;
            foreach(var viewModel in errorPerStation) {
                viewModel.ErrorCounterChangedToOne += FirstStationErrorCountChangedToOne;
            }
        }

        public void Cleanup() {
            foreach(var viewModel in errorPerStation) {
                viewModel.ShowTotalErrorCount = true;
                viewModel.ErrorCounterChangedToOne -= FirstStationErrorCountChangedToOne;
            }
        }

        // Private interface //

        /// <summary>
        /// 处理首站错误计数更改事件，当检测到特定条件时引发自定义事件。
        /// </summary>
        private void FirstStationErrorCountChangedToOne(object sender, EventArgs e) {
            // Example: counts 1, 0, 0 give 1, so the event is raised; counts 1, 1, 0 give 2, so
            // nothing is raised.
            int count = errorPerStation.Where(x => x.ErrorCount == 1).Count();
            if(count == 1) {
                RaiseErrorCounterChangedToOne();
            }
        }
    }
}
